/*
 * Holds two fixed device type GUIDs and tells normal driver types apart from them.
 */
using System;

namespace Solrovia.Unison.Driver.Core.Licensing
{
    public static class DeviceTypeIds 
    {
        public static readonly Guid ReservedDeviceTypeId = new Guid("{34c2b880-677a-48ed-b3d0-eb715ed50c07}");
        public static readonly Guid SystemDeviceTypeId = new Guid("{2e40901d-25aa-4da9-9d32-9b9c12536dcc}");

        /// <summary>
        /// True for any type id that equals neither of the two fixed GUIDs above.
        /// </summary>
        public static bool IsNormalDriver(Guid typeId)
        {
            return typeId != ReservedDeviceTypeId && typeId != SystemDeviceTypeId;
        }

    }
}
