using System.Linq;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Provides extension methods for <see cref="Device"/> objects.
    /// </summary>
    public static class DeviceTableExtensions
    {
		/// <summary>
		/// Returns the reserved device.
		/// </summary>
		public static Device GetReservedDevice(this DatastoreTable<Device> pThis)
		{
			// Cached under the reserved driver ID, so repeat calls avoid the query. The first live
			// device of that type is returned, or null.
			return pThis.GetFromElementCache(Solrovia.InternalDrivers.ReservedDriverId,
				() => pThis.MainDB.Devices.Where(d => d.DeviceType.DeviceTypeID == Solrovia.InternalDrivers.ReservedDriverId && !d.IsDeleted).FirstOrDefault(),
				null);
		}
  
    }
}
