using Solrovia.Licensing;
using WELNETEC.DataAccessLayer;
using WELNETEC.Support;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace WELNETEC.Licensing
{
    /// <summary>
    /// Grace status of every driver server, stored as the "GraceStatus" device type resource of the
    /// reserved device type in the DataContract form of this namespace.
    /// </summary>
    [DataContract]
    public class GraceStatus
    {
        /// <summary>
        /// Grace length in hours: thirty days.
        /// </summary>
        public const int GraceHours = 24 * 30;
        public const string GraceStatusResourceName = "GraceStatus";

        [DataMember]
        public Dictionary<string, ServerGraceStatus> Servers { get; set; }

        /// <summary>
        /// Version of the stored resource, used for the interlocked save; not serialized.
        /// </summary>
        public long? Version { get; set; }

        public GraceStatus()
        {
            Servers = new Dictionary<string, ServerGraceStatus>();
        }

        /// <summary>
        /// Returns null when the resource is missing or unreadable.
        /// </summary>
        public static GraceStatus LoadGraceStatus(WELNETEC4Main mainDb)
        {
            try
            {
                var resource = mainDb.DeviceTypeResources.InterlockedGetDeviceTypeResource(mainDb.DeviceTypes.GetReservedDeviceType(), GraceStatusResourceName, true);
                var graceStatus = SerializationTools.DeserializeString<GraceStatus>(Encoding.Default.GetString(resource.FileData));
                graceStatus.Version = resource.Version;
                return graceStatus;
            }
            catch
            {
                return null;
            }
        }

        public void SaveGraceStatus(WELNETEC4Main mainDb)
        {
            mainDb.DeviceTypeResources.InterlockedSaveDeviceTypeResource(mainDb.DeviceTypes.GetReservedDeviceType(), GraceStatusResourceName, Version, Encoding.Default.GetBytes(SerializationTools.SerializeObject(this)));
        }

        /// <summary>
        /// Clears the grace flag of every server, so grace is reckoned afresh.
        /// </summary>
        public static void ClearIsGraceActiveFlag(WELNETEC4Main mainDb)
        {
            GraceStatus status = LoadGraceStatus(mainDb);
            if (status == null)
                return;
            foreach (var server in status.Servers.Values)
                server.IsGraceActive = false;
            status.SaveGraceStatus(mainDb);
        }

        /// <summary>
        /// Restarts the hourly countdown of the given server at the database's current time.
        /// </summary>
        public static void SetRegrantLastCheckToUtcNow(WELNETEC4Main mainDb, string strServerSignature)
        {
            GraceStatus status = LoadGraceStatus(mainDb);
            if (status == null)
                return;
            status.UpdateServerStatusIfNotExists(mainDb, strServerSignature);
            status.Servers[strServerSignature].LastCheck = mainDb.FnGetUtcNow();
            status.SaveGraceStatus(mainDb);
        }

        /// <summary>
        /// Gives the server its full grace hours again, without offence, with the grace flag as
        /// given.
        /// </summary>
        public static void ResetServerGraceStatus(WELNETEC4Main mainDb, string strServerSignature, bool isGraceActive)
        {
            GraceStatus status = LoadGraceStatus(mainDb);
            if (status == null)
                return;
            status.UpdateServerStatusIfNotExists(mainDb, strServerSignature);
            ResetServer(status.Servers[strServerSignature], isGraceActive);
            status.SaveGraceStatus(mainDb);
        }

        /// <summary>
        /// Resets every server only while the stored licence is verified.
        /// </summary>
        public static void ResetGraceStatusIfValidLicense(WELNETEC4Main mainDb)
        {
            if (UnisonLicensingTools.GetLicense(mainDb).Status != LicenseStatus.Verified)
                return;
            GraceStatus status = LoadGraceStatus(mainDb);
            if (status == null)
                return;
            foreach (var server in status.Servers.Values)
                ResetServer(server, false);
            status.SaveGraceStatus(mainDb);
        }

        private static void ResetServer(ServerGraceStatus server, bool isGraceActive)
        {
            server.HoursLeft = GraceHours;
            server.HasOffence = false;
            server.IsGraceActive = isGraceActive;
        }

        public void UpdateServerStatusIfNotExists(WELNETEC4Main mainDb, string strServerSignature)
        {
            if (!Servers.ContainsKey(strServerSignature))
            {
                // Last check 61 minutes back, so the first pass is not skipped.
                Servers.Add(strServerSignature, new ServerGraceStatus
                {
                    ServerSignature = strServerSignature,
                    HoursLeft = GraceHours,
                    LastCheck = mainDb.FnGetUtcNow().AddMinutes(-61)
                });
            }
        }

        /// <summary>
        /// 0 while no stored status was loaded.
        /// </summary>
        public int GetHoursLeft(WELNETEC4Main mainDb, string strServerSignature)
        {
            if (!Version.HasValue)
                return 0;
            UpdateServerStatusIfNotExists(mainDb, strServerSignature);
            return Servers[strServerSignature].HoursLeft;
        }
    }
}
