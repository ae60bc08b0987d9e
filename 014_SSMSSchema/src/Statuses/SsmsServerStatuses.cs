using SSMS.Schema.Nodes;
using SSMS.Schema.Statuses;

namespace SSMS.Schema.Statuses
{
    /// <summary>
    /// Ssms Server Semantics
    /// </summary>
    [SsmsDeviceTypeStatuses(SSMNodeType.UNKNOWN_DEVICE)]
    public class SsmsServerStatuses: SsmsBaseStatuses
    {
        /// <summary>
        /// Generic Device Error (Server Error)
        /// </summary>
        public bool ImportationFailure { get; set; }

        /// <summary>
        /// Generic Device Error (Server Error)
        /// </summary>
        public bool DownloadFailure { get; set; }

        /// <summary>
        /// Generic Device Error (Server Error)
        /// </summary>
        public bool ConfigurationFailure { get; set; }

        /// <summary>
        /// Generic Device Error (Server Error)
        /// </summary>
        public bool AlarmFailure { get; set; }

        /// <summary>
        /// Generic Device Error
        /// </summary>
        public bool DeviceUnknownError { get; set; }

        /// <summary>
        /// Generic Device Error
        /// </summary>
        public bool GeneralSystemAlarm { get; set; }

        /// <summary>
        /// The only server flag with an event code; the ones above carry no activity attribute and
        /// are not driven by event codes here.
        /// </summary>
        [SsmsToggleActivity(22370, "Client/Server Offline")]
        public bool ClientServerOffline { get; set; }
    }
}
