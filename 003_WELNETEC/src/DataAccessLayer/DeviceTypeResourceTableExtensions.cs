/*
 * Reads and writes binary resources kept per device type in the DeviceTypeResources table, where
 * each row is found by device type key and resource name. Callers can read the raw bytes, a copy
 * cached on disk under the temp folder, or an object holding data, version and stored checksum,
 * optionally checked against a SHA-1 hash of the data. The plain save finds or inserts the row and
 * replaces data and checksum only when the hash differs, but it submits nothing itself. The
 * interlocked save hands data, hash and the caller's old version to a stored procedure in a single
 * call.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace WELNETEC.DataAccessLayer
{
    public static class DeviceTypeResourceTableExtensions
    {
        /// <summary>
        /// Name of the subfolder under the system temp path where cached resource files are
        /// written.
        /// </summary>
        static private string m_strTempDir = "WELNETEC";

        /// <summary>
        /// Removes '/', '+' and '=' from a base64 checksum so it can be used in a file name; for
        /// example "ab+c/d=" becomes "abcd".
        /// </summary>
        static private string GetCleanStringFromBase64(string strBase64)
        {
            return strBase64.Replace("/", "").Replace("+", "").Replace("=", "");
        }

        static public string GetDeviceTypeResourceAsLocalFilePath(this DatastoreTable<DeviceTypeResource> pThis, DeviceType pDeviceType, string strResourceName)
        {
            // Only the checksum is queried here, so a copy already on disk can be found without
            // loading the file data.
            string strHashVal = (
                    from r in pThis.Context.DeviceTypeResources
                    where r.DeviceType_fk == pDeviceType.Pk
                        && r.Name == strResourceName
                    select r.Checksum
                ).FirstOrDefault();

            // A null or an empty checksum both count as a missing resource.
            if (string.IsNullOrEmpty(strHashVal))
            {
                throw new Exception(string.Format("Resource name {0} not found in database", strResourceName));
            }

            // The path is <temp>/WELNETEC/<name>_<cleaned checksum>, so when the stored checksum
            // changes the file name changes too and an older cached copy is not picked up.
            string strLocalFilePath = Path.Combine(Path.Combine(Path.GetTempPath(), m_strTempDir), string.Format("{0}_{1}", strResourceName, GetCleanStringFromBase64(strHashVal)));

            // An existing file is returned as it is; its contents are not checked against the
            // checksum.
            if (File.Exists(strLocalFilePath))
            {
                return strLocalFilePath;
            }

            // The data is loaded in a second query, only when no cached file exists.
            byte[] arData = GetDeviceTypeResourceAsData(pThis, pDeviceType, strResourceName);

            try
            {
                // Creates the cache folder if it is missing; this does nothing when it already
                // exists.
                Directory.CreateDirectory(Path.GetDirectoryName(strLocalFilePath));

                using (FileStream fs = File.Create(strLocalFilePath))
                {
                    fs.Write(arData, 0, arData.Length);
                }
            }
            catch
            {
                // Removes a partly written file so a later call does not find it through
                // File.Exists and return it; the original exception is then rethrown.
                if (File.Exists(strLocalFilePath))
                    File.Delete(strLocalFilePath);

                throw;
            }

            return strLocalFilePath;
        }

        /// <summary>
        /// Throws when no row matches or the row's data is null; an empty array is returned as it
        /// is.
        /// </summary>
        static public byte[] GetDeviceTypeResourceAsData(this DatastoreTable<DeviceTypeResource> pThis, DeviceType pDeviceType, string strResourceName)
        {
            byte[] arData = (
                    from r in pThis.Context.DeviceTypeResources
                    where r.DeviceType_fk == pDeviceType.Pk
                        && r.Name == strResourceName
                    select r.FileData
                ).FirstOrDefault();

            if (arData == null)
            {
                throw new Exception(string.Format("Resource name {0} not found in database", strResourceName));
            }

            return arData;
        }

        /// <summary>
        /// Reads data, version and stored checksum in one query; with bCheckHash set, the stored
        /// checksum must equal the base64 SHA-1 of the data or an exception is thrown.
        /// </summary>
        static public InterlockedDeviceTypeResource InterlockedGetDeviceTypeResource(this DatastoreTable<DeviceTypeResource> pThis, DeviceType pDeviceType, string strResourceName, bool bCheckHash)
        {
            InterlockedDeviceTypeResource pIDTR = (
                    from r in pThis.Context.DeviceTypeResources
                    where r.DeviceType_fk == pDeviceType.Pk
                        && r.Name == strResourceName
                    select new InterlockedDeviceTypeResource(){ FileData = r.FileData, Version = r.Version, FileHash = r.Checksum } 
                ).FirstOrDefault();

            if (pIDTR == null)
            {
                throw new Exception(string.Format("Resource name {0} not found in database", strResourceName));
            }

            // The && means the hash is computed only when a check was asked for.
            if (bCheckHash && pIDTR.FileHash != GetHash(pIDTR.FileData))
            {
                throw new Exception(string.Format("Incorrect hash value on {0}", strResourceName));
            }

            return pIDTR;
        }

        /// <summary>
        /// Returns the SHA-1 digest as base64; its 20 bytes always give a 28-character string
        /// ending in one '='.
        /// </summary>
        private static string GetHash(byte[] arData)
        {
            using (HashAlgorithm hashAlgorithm = new SHA1Managed())
            {
                return Convert.ToBase64String(hashAlgorithm.ComputeHash(arData));
            }
        }

        /// <summary>
        /// Finds the row for this device type and name, or creates and queues one for insert.
        /// Changes stay pending in the context until it is submitted elsewhere.
        /// </summary>
        static public void SaveDeviceTypeResource(this DatastoreTable<DeviceTypeResource> pThis, DeviceType pDeviceType, string strResourceName, byte[] arData)
        {
            WELNETEC4Main pDB = pThis.Context;
            string strNewHash = GetHash(arData);


            DeviceTypeResource pDTR = (
                    from r in pDB.DeviceTypeResources 
                    where r.DeviceType_fk == pDeviceType.Pk 
                        && r.Name == strResourceName 
                    select r
                ).FirstOrDefault();

            if (pDTR == null)
            {
                pDTR = new DeviceTypeResource();
                pDTR.DeviceType = pDeviceType;
                pDTR.Name = strResourceName;

                pDB.DeviceTypeResources.InsertOnSubmit(pDTR);
            }
            // When the stored checksum already equals the new hash, the row is left alone, so
            // saving identical data again changes nothing.
            if (pDTR.Checksum != strNewHash)
            {
                pDTR.FileData = arData;
                pDTR.Checksum = strNewHash;
            }
        }

        /// <summary>
        /// Reads the whole file into an array sized to the stream length, then saves it through the
        /// byte-array overload.
        /// </summary>
        static public void SaveDeviceTypeResource(this DatastoreTable<DeviceTypeResource> pThis, DeviceType pDeviceType, string strResourceName, string strFilePath)
        {
            using (FileStream fs = File.OpenRead(strFilePath))
            {
                byte[] arData = new byte[fs.Length];

                fs.Read(arData, 0, arData.Length);

                SaveDeviceTypeResource(pThis, pDeviceType, strResourceName, arData);
            }
        }

        static public void InterlockedSaveDeviceTypeResource(this DatastoreTable<DeviceTypeResource> pThis, DeviceType pDeviceType, string strResourceName, long? iOldVersion, byte[] arData)
        {
            // The hash is computed here from arData; iOldVersion may be null and is passed on
            // unchanged.
            pThis.Context.SpSetDeviceTypeResource(pDeviceType.Pk, strResourceName, arData, GetHash(arData), iOldVersion);
        }
    }

    /// <summary>
    /// Holds one resource read by InterlockedGetDeviceTypeResource: its bytes, its row version and
    /// the checksum stored with it.
    /// </summary>
    public class InterlockedDeviceTypeResource
    {
        public byte[] FileData { get; set; }

        public long Version { get; set; }

        public string FileHash { get; set; }
    }
}
