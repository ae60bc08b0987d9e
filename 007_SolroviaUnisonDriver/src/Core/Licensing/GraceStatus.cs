/*
 * Keeps per-server grace period records as one serialized text resource of the reserved device
 * type and converts that text between its stored form and this assembly's types. LoadGraceStatus
 * decodes the bytes, swaps the stored dictionary item key for the local one, rewrites
 * "WELNETEC.Licensing" to this namespace and deserializes. SaveGraceStatus serializes and undoes
 * both rewrites before writing. The key found at load goes into a static property that saving
 * needs, so a load that found a key must come before any save in the process.
 */
namespace Solrovia.Unison.Driver.Core.Licensing
{
    using Solrovia.Unison.Model.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;
    using Model = Solrovia.Unison.Model.Entities;

    [DataContract]
    class GraceStatus
    {
        /// <summary>
        /// 720 hours, given to a server entry created by UpdateServerStatusIfNotExists.
        /// </summary>
        public const int GraceHours = 24 * 30;
        public const string GraceStatusResourceName = "GraceStatus";

        /// <summary>
        /// Shared by all instances; each ReplaceDictionaryObjectKey call overwrites it with the key
        /// found in its input, and SaveGraceStatus throws while it is null or empty.
        /// </summary>
        public static string Welnetec4GraceStatusServerKey { get; set; }

        [DataMember]
        public Dictionary<string, ServerGraceStatus> Servers { get; set; }

        /// <summary>
        /// Not a data member, so never serialized; it is set from the resource after a load, stays
        /// null on a constructed instance, and is passed along when saving.
        /// </summary>
        public long? Version { get; set; }

        public GraceStatus()
        {
            Servers = new Dictionary<string, ServerGraceStatus>();
        }

        public static GraceStatus LoadGraceStatus(IUnisonDataContext context)
        {
            try
            {

                var resource = context.DeviceTypeResources.InterlockedGetDeviceTypeResource(context, context.DeviceTypes.GetReservedDeviceType(), GraceStatusResourceName, true);

                //we are serializing and deserializing in WELNETEC.Licensing namespace which is exist in UnisonService.
                //Hence, we replace WELNETEC4 namespace with actual namepace
                Type dictionaryType;
                // Encoding.Default is also used by SaveGraceStatus, so the bytes round-trip; the
                // key swap records the stored key for a later save.
                string strToProcess = ReplaceDictionaryObjectKey(Encoding.Default.GetString(resource.FileData), GetLocalSerializationStr(out dictionaryType), dictionaryType);
                string thisNameSpace = typeof(GraceStatus).Namespace;
                // This is a plain text replace over the whole string, so any other text holding
                // "WELNETEC.Licensing" is rewritten too.
                var graceStatus = ReplaceNameSpace(strToProcess, "WELNETEC.Licensing", thisNameSpace).DeserializeString<GraceStatus>();
                graceStatus.Version = resource.Version;
                return graceStatus;
            }
            catch
            {
                // Any failure in reading, rewriting or deserializing gives null, which
                // LicenceChecker treats as an invalid grace period.
                return null;
            }
        }

        /// <summary>
        /// Serializes a throwaway instance with one sample entry so the output holds a dictionary
        /// item whose key GetObjectKey can read; the entry's values do not matter. It also hands
        /// back Dictionary&lt;string, ServerGraceStatus&gt; as the runtime type.
        /// </summary>
        public static string GetLocalSerializationStr(out Type dictionaryType)
        {
            GraceStatus gs = new GraceStatus();
            gs.Servers.Add("1", new ServerGraceStatus() { 
                IsGraceActive = true,             
                HoursLeft = 100, 
                LastCheck = DateTime.Now, 
                DeviceServerPk = 100, 
                HasOffence = false, 
                IsActiveServer = false, 
                ServerSignature = Guid.NewGuid().ToString() });
            string serializedObj = gs.SerializeObject();
            dictionaryType = gs.Servers.GetType();
            return serializedObj;
        }

        /// <summary>
        /// Ordinal replacement of every occurrence; input without oldNameSpace comes back
        /// unchanged.
        /// </summary>
        public static string ReplaceNameSpace(string inputStr, string oldNameSpace, string newNameSpace)
        {
            if (inputStr.Contains(oldNameSpace))
            {
                inputStr = inputStr.Replace(oldNameSpace, newNameSpace);
            }
            return inputStr;
        }

        /// <summary>
        /// Replaces every occurrence of the key read from strToProcess with newKey, or with the key
        /// read from strForNewKey when newKey is null. The input is returned unchanged when either
        /// key is empty or both are equal.
        /// </summary>
        public static string ReplaceDictionaryObjectKey(string strToProcess,  string strForNewKey, Type dictionaryType, string newKey = null)
        {
            var oldKey = GetObjectKey(strToProcess, dictionaryType);
            // Set before any early return, so even an empty key overwrites the saved value.
            Welnetec4GraceStatusServerKey = oldKey;
            if (newKey == null)
            {
                newKey = GetObjectKey(strForNewKey, dictionaryType);
            }
            if (string.IsNullOrEmpty(oldKey) || string.IsNullOrEmpty(newKey) || newKey == oldKey)
            {
                return strToProcess;
            }
            return strToProcess.Replace(oldKey, newKey);
        }

        /// <summary>
        /// Only the first generic argument is lowercased: for Dictionary&lt;string,
        /// ServerGraceStatus&gt; the search text is "KeyValueOfstringServerGraceStatus". The key is
        /// the text after its first occurrence up to the next "&gt;"; an empty result means the
        /// search text is absent.
        /// </summary>
        public static string GetObjectKey(string inputStr, Type dictionaryType)
        {
            var genericArguments = dictionaryType.GetGenericArguments();
            var matchingStr = $"KeyValueOf{ genericArguments[0].Name.ToLower()}{genericArguments[1].Name}";
            if (!inputStr.Contains(matchingStr))
            {
                return string.Empty;
            }
            var keyValue = inputStr.Split(new string[] { matchingStr }, StringSplitOptions.None)[1].Split(new string[] { ">" }, StringSplitOptions.None)[0];
            return keyValue;
        }

        private ServerGraceStatus GetServerStatus(IUnisonDataContext context, string strServerSignature)
        {
            Servers.TryGetValue(strServerSignature, out var currentSignature);
            UpdateServerStatusIfNotExists(context, strServerSignature);
            return currentSignature;
        }

        /// <summary>
        /// Adds an entry only for an absent signature, so an existing entry is never overwritten;
        /// the addition stays in memory until SaveGraceStatus runs.
        /// </summary>
        public void UpdateServerStatusIfNotExists(IUnisonDataContext context, string strServerSignature)
        {
            var signature = GetServerCurrentStatus(strServerSignature);

            //if still doesnt have signature info from driver, generate new dummy
            if (signature == null)
            {
                signature = new ServerGraceStatus();
                signature.ServerSignature = strServerSignature;
                signature.HoursLeft = GraceHours;
                //Set last check to 61 minutes, so that it is not skipped on first pass
                signature.LastCheck = context.FnGetUtcNow().AddMinutes(-61);
                Servers.Add(strServerSignature, signature);
            }
        }

        public ServerGraceStatus GetServerCurrentStatus(string strServerSignature)
        {
            Servers.TryGetValue(strServerSignature, out var currentSignature);
            return currentSignature;
        }

        public int GetHoursLeft(IUnisonDataContext context, string strServerSignature)
        {
            // A constructed instance has no Version and reports zero hours, which LicenceChecker
            // treats as expired.
            if (!Version.HasValue)
            {
                return 0;
            }

            var serverStatus = GetServerStatus(context, strServerSignature);
            return serverStatus.HoursLeft;
        }

        public void SaveGraceStatus(IUnisonDataContext context)
        {
            string serializedString = this.SerializeObject();
            if (!string.IsNullOrEmpty(Welnetec4GraceStatusServerKey))
            {
                Type dictionaryType;
                // The key captured at load replaces the local key in serializedString; this call
                // also overwrites Welnetec4GraceStatusServerKey with that local key.
                serializedString = ReplaceDictionaryObjectKey(serializedString, GetLocalSerializationStr(out dictionaryType), dictionaryType, Welnetec4GraceStatusServerKey);
                string thisNameSpace = typeof(GraceStatus).Namespace;
                serializedString = ReplaceNameSpace(serializedString, thisNameSpace, "WELNETEC.Licensing");
            } else
            {
                throw new Exception("Grace period can't be saved!");
            }            

            context.DeviceTypeResources.InterlockedSaveDeviceTypeResource(context, context.DeviceTypes.GetReservedDeviceType(), GraceStatusResourceName, Version, Encoding.Default.GetBytes(serializedString));
        }
    }

    internal class InterlockedDeviceTypeResource
    {
        public byte[] FileData { get; set; }
        public long Version { get; set; }
        public string FileHash { get; set; }
    }

    internal static class DeviceTypeResourceTableExtensions
    {
        /// <summary>
        /// The DbSet receiver only selects this extension; the bytes are hashed and written through
        /// context.SetDeviceTypeResource with the previous version.
        /// </summary>
        public static void InterlockedSaveDeviceTypeResource(this System.Data.Entity.DbSet<Model.DeviceTypeResource> self, IUnisonDataContext context, Model.DeviceType pDevicetype, string strResourceName, long? iOldVersion, byte[] arData)
        {
            var hashStr = arData.GetHash();
            context.SetDeviceTypeResource(pDevicetype.Pk, strResourceName, arData, hashStr, iOldVersion);
        }
    }
}
