/*
 * Extension methods over the device-type table: a by-ID lookup through a per-element cache, a
 * name-ordered query that hides deleted rows and the reserved driver entry, a cached list built
 * from that query, and a lookup for the reserved entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia;

namespace WELNETEC.DataAccessLayer
{
    public static class DeviceTypeTableExtensions
    {
        public static DeviceType GetDeviceTypeByID(this DatastoreTable<DeviceType> table, Guid deviceTypeID) => 
            table.GetFromElementCache(deviceTypeID, () => table.MainDB.DeviceTypes.Where(dt => dt.DeviceTypeID == deviceTypeID && !dt.IsDeleted).FirstOrDefault());

        public static IQueryable<DeviceType> GetDeviceTypes(this DatastoreTable<DeviceType> table) => 
            table.Where(dt => dt.DeviceTypeID != InternalDrivers.ReservedDriverId && !dt.IsDeleted).OrderBy(dt => dt.Name);

        /// <summary>
        /// The collection cache is keyed by this method's name, and on a miss the factory runs
        /// GetDeviceTypes and materializes it with ToList.
        /// </summary>
        public static IReadOnlyCollection<DeviceType> GetCachedDeviceTypes(this DatastoreTable<DeviceType> table) => 
            table.GetFromElementCollectionCache(nameof(GetCachedDeviceTypes), () => table.GetDeviceTypes().ToList());

        public static DeviceType GetReservedDeviceType(this DatastoreTable<DeviceType> table) => table.GetDeviceTypeByID(InternalDrivers.ReservedDriverId); 
    }
}
