/*
 * Entity Framework helpers that look up the device and device type marked by the reserved GUID,
 * and read named binary resources of a device type. The interlocked read can also check the stored
 * checksum against a fresh SHA-1 hash of the data. Both resource readers throw when no row matches
 * the device type key and name.
 */
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Security.Cryptography;

namespace Solrovia.Unison.Driver.Core.Licensing
{
    static internal class Extensions
    {
        /// <summary>
        /// Returns the SHA-1 digest of the bytes as Base64. A 20-byte digest always gives a
        /// 28-character string, and this is the form compared with the stored checksum below.
        /// </summary>
        public static string GetHash(this byte[] arData)
        {
            using (HashAlgorithm hasher = new SHA1Managed())
            {
                return Convert.ToBase64String(hasher.ComputeHash(arData));
            }
        }

        /// <summary>
        /// Joins devices to their types on the foreign key and returns the first device whose type
        /// carries the reserved GUID, or null if there is none.
        /// </summary>
        public static Device GetReservedDevice(this DbSet<Device> self, IUnisonDataContext context)
        {
            return self.Join(context.DeviceTypes, d => d.DeviceTypeFk, dt => dt.Pk, (d, dt) => new { d, dt }).Where(h => h.dt.DeviceTypeID == DeviceTypeIds.ReservedDeviceTypeId).Select(h => h.d).FirstOrDefault();
        }

        /// <summary>
        /// Reads from context.DeviceTypeResources by the type's primary key and the resource name.
        /// It throws both when no row matches and when the matching row's FileData is null.
        /// </summary>
        public static byte[] GetDeviceTypeResourceAsData(this DbSet<DeviceTypeResource> self, DeviceType deviceType, string strResourceName, IUnisonDataContext context)
        {
            var dataBits = context.DeviceTypeResources.Where(r => r.DeviceType_fk == deviceType.Pk && r.Name == strResourceName).Select(r => r.FileData).FirstOrDefault();
            if(dataBits == null)
            {
                throw new Exception (string.Format("Resource name {0} not found in database", strResourceName));
            }

            return dataBits;
        }

        public static DeviceType GetReservedDeviceType(this DbSet<DeviceType> self)
        {
            return self.GetDeviceTypeByID(DeviceTypeIds.ReservedDeviceTypeId);
        }

        public static DeviceType GetDeviceTypeByID(this DbSet<DeviceType> self, Guid gDeviceTypeID)
        {
            return self.Where(dt => dt.DeviceTypeID == gDeviceTypeID).FirstOrDefault();
        }

        /// <summary>
        /// Projects the first matching row into an InterlockedDeviceTypeResource holding data,
        /// version and checksum. It throws when no row matches and, if asked, when the hash check
        /// fails.
        /// </summary>
        public static InterlockedDeviceTypeResource InterlockedGetDeviceTypeResource(this DbSet<DeviceTypeResource> self, IUnisonDataContext context, DeviceType pDeviceType, string strResourceName, bool bCheckHash)
        {
            var pResource = context.DeviceTypeResources.Where(r => r.DeviceType_fk == pDeviceType.Pk && r.Name == strResourceName).Select(r => new InterlockedDeviceTypeResource() { FileData = r.FileData, Version = r.Version, FileHash = r.Checksum })
                .FirstOrDefault();

            if(pResource == null)
            {
                throw new Exception (string.Format("Resource name {0} not found in database", strResourceName));
            }

            // The stored checksum must equal the Base64 SHA-1 text of FileData exactly, so any
            // change to the bytes or to the checksum's encoding makes this throw.
            if(bCheckHash && pResource.FileHash != GetHash(pResource.FileData))
            {
                throw new Exception (string.Format("Incorrect hash value on {0}", strResourceName));
            }

            return pResource;
        }
    }
}
