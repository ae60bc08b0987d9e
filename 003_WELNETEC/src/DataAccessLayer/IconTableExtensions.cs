using WELNETEC.Devices.Reserved;
using WELNETEC.Support;
using System;
using System.Linq;

namespace WELNETEC.DataAccessLayer
{
	public static class IconTableExtensions
	{
		/// <summary>
		/// Gets the Reserved Icon with the specified Icon ID
		/// </summary>
		public static Icon GetReservedIcon(this DatastoreTable<Icon> pTable, ReservedIcon eIconID)
		{
			// Only icons of the reserved driver's device type qualify; Recent() is applied before
			// taking the first match.
			return pTable.Where(i => i.IconID == Tools.GetEnumValue(eIconID) && i.DeviceType.DeviceTypeID == Solrovia.InternalDrivers.ReservedDriverId).Recent().FirstOrDefault();
		}

		/// <summary>
		/// Retrieves a single icon by it's Icon ID
		/// </summary>
		/// <param name="pTable">A reference to an icon table</param>
		/// <param name="pDeviceType">The Device Type</param>
		/// <param name="eIconID">The enum Icon ID requested</param>
		/// <returns></returns>
		public static Icon GetIconByID(this DatastoreTable<Icon> pTable, DeviceType pDeviceType, Enum eIconID)
		{
			// The enum is turned into its integer value and looked up by the int overload.
			return pTable.GetIconByID(pDeviceType, Tools.GetEnumValue(eIconID));
		}

		/// <summary>
		/// Retrieves a single icon by it's Icon ID
		/// </summary>
		/// <param name="pTable">A reference to an icon table</param>
		/// <param name="pDeviceType">The Device Type</param>
		/// <param name="iIconID">The Icon ID</param>
		/// <returns></returns>
		public static Icon GetIconByID(this DatastoreTable<Icon> pTable, DeviceType pDeviceType, int iIconID)
		{
			// Returns null when the device type has no icon with that ID.
			return pTable.Where(i => i.DeviceType == pDeviceType && i.IconID == iIconID).Recent().FirstOrDefault();
		}

		/// <summary>
		/// Retrieves all icons by their device type
		/// </summary>
		/// <param name="pTable">A reference to an icon table</param>
		/// <param name="pDeviceType">The Device Type</param>
		/// <returns></returns>
		public static IQueryable<Icon> GetIconsByDeviceType(this DatastoreTable<Icon> pTable, DeviceType pDeviceType)
		{
			return pTable.Where(i => i.DeviceType == pDeviceType).Recent();
		}
	}
}
