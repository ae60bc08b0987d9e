/*
 * Declares the status flags for CAMERA_DV_DEVICE nodes, tying each boolean property to the
 * activity codes in its attributes. Eight properties use an SsmsSetActivity and SsmsClearActivity
 * pair, for example VideoSignalLoss, NetworkLoss and MotionAlarm. In every such pair the clear
 * code is the set code plus one (43/44, 10/11). All other properties, covering PTZ, archiving,
 * storage, analytics and configuration, carry SsmsToggleActivity codes only. No property in this
 * class has an SsmsAlarmCategory attribute.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace SSMS.Schema.Statuses
{
    [SsmsDeviceTypeStatuses(Nodes.SSMNodeType.CAMERA_DV_DEVICE)]
    public class CameraStatuses : SsmsStatuses
    {
        /// <summary>
        /// VideoSignalLoss uses the set/clear pair 43/44, whereas VideoSignalInterrupted further
        /// down has only toggle code 84.
        /// </summary>
        [SsmsSetActivity(43)]
        [SsmsClearActivity(44)]
        public bool VideoSignalLoss { get; set; }

        [SsmsSetActivity(45)]
        [SsmsClearActivity(46)]
        public bool VideoPictureLoss { get; set; }

        [SsmsToggleActivity(84)]
        public bool VideoSignalInterrupted { get; set; }

        /// <summary>
        /// PtzStart (48) and PtzStop (49) are separate toggle flags rather than one property with
        /// set and clear codes. Archiving start and stop (79, 65) follow the same split.
        /// </summary>
        [SsmsToggleActivity(48)]
        public bool PtzStart { get; set; }

        [SsmsToggleActivity(49)]
        public bool PtzStop { get; set; }

        [SsmsToggleActivity(50)]
        public bool PtzPreset { get; set; }

        [SsmsToggleActivity(76)]
        public bool PtzCommand { get; set; }

        [SsmsSetActivity(37)]
        [SsmsClearActivity(38)]
        public bool MonitorPointAlarmVideo { get; set; }

        [SsmsSetActivity(57)]
        [SsmsClearActivity(58)]
        public bool IpCameraOffline { get; set; }

        [SsmsToggleActivity(64)]
        public bool Restart { get; set; }

        [SsmsSetActivity(52)]
        [SsmsClearActivity(53)]
        public bool MotionAlarm { get; set; }

        [SsmsToggleActivity(39)]
        public bool MonitorPointChange { get; set; }

        /// <summary>
        /// OutputActive uses the pair 40/41, while OutputToggle (78) and OutputPulse (54) are
        /// toggle-only flags.
        /// </summary>
        [SsmsSetActivity(40)]
        [SsmsClearActivity(41)]
        public bool OutputActive { get; set; }

        [SsmsToggleActivity(78)]
        public bool OutputToggle { get; set; }

        [SsmsToggleActivity(54)]
        public bool OutputPulse { get; set; }

        [SsmsSetActivity(35)]
        [SsmsClearActivity(36)]
        public bool AudioActivityAlarm { get; set; }

        [SsmsToggleActivity(51)]
        public bool SerialPortCommand { get; set; }

        /// <summary>
        /// Archiving success and failure are separate toggle flags, with codes 12 and 13.
        /// </summary>
        [SsmsToggleActivity(12)]
        public bool ArchivingSuccess { get; set; }

        [SsmsToggleActivity(13)]
        public bool ArchivingFail { get; set; }

        [SsmsToggleActivity(79)]
        public bool ArchivingStart { get; set; }

        [SsmsToggleActivity(65)]
        public bool ArchivingStop { get; set; }

        [SsmsToggleActivity(15)]
        public bool StorageQuotaReached { get; set; }

        /// <summary>
        /// StorageHardwareFail is the only property in this class that lists two toggle codes, 16
        /// and 114.
        /// </summary>
        [SsmsToggleActivity(16)]
        [SsmsToggleActivity(114)]
        public bool StorageHardwareFail { get; set; }

        [SsmsToggleActivity(17)]
        public bool StorageCorrupt { get; set; }

        [SsmsToggleActivity(18)]
        public bool StorageHardwareLifetimeWarn { get; set; }

        [SsmsToggleActivity(20)]
        public bool StorageCheckFail { get; set; }

        [SsmsToggleActivity(21)]
        public bool StorageNotPreset { get; set; }

        [SsmsToggleActivity(115)]
        public bool StorageWarn { get; set; }

        [SsmsToggleActivity(116)]
        public bool StorageInformation { get; set; }

        [SsmsToggleActivity(5)]
        public bool ConfigurationChange { get; set; }

        [SsmsToggleActivity(6)]
        public bool ConfigurationError { get; set; }

        [SsmsToggleActivity(29)]
        public bool PasswordChange { get; set; }

        /// <summary>
        /// NetworkLoss is a set/clear pair (10/11). The related NetworkAddressError (55) and
        /// IpAddressChange (9) are toggle-only.
        /// </summary>
        [SsmsSetActivity(10)]
        [SsmsClearActivity(11)]
        public bool NetworkLoss { get; set; }

        [SsmsToggleActivity(55)]
        public bool NetworkAddressError { get; set; }

        [SsmsToggleActivity(32)]
        public bool GeneralAlarm { get; set; }

        [SsmsToggleActivity(34)]
        public bool GeneralError { get; set; }

        [SsmsToggleActivity(33)]
        public bool GeneralEvent { get; set; }

        [SsmsToggleActivity(4)]
        public bool SntpClockAdjust { get; set; }

        [SsmsToggleActivity(9)]
        public bool IpAddressChange { get; set; }

        /// <summary>
        /// The analytics flags from ObjectPresence to AnalyticAlarm take one toggle code each,
        /// running 102 to 110 in declaration order. Tripwire's 104 is also
        /// AreaStatuses.AutoArmAbort's code, but the two classes are bound to different node types.
        /// </summary>
        [SsmsToggleActivity(102)]
        public bool ObjectPresence { get; set; }

        [SsmsToggleActivity(103)]
        public bool UnattendedObject { get; set; }

        [SsmsToggleActivity(104)]
        public bool Tripwire { get; set; }

        [SsmsToggleActivity(105)]
        public bool SceneChange { get; set; }

        [SsmsToggleActivity(106)]
        public bool ObjectEnterArea { get; set; }

        [SsmsToggleActivity(107)]
        public bool ObjectExitArea { get; set; }

        [SsmsToggleActivity(108)]
        public bool Loitering { get; set; }

        [SsmsToggleActivity(109)]
        public bool WrongDirection { get; set; }

        [SsmsToggleActivity(110)]
        public bool AnalyticAlarm { get; set; }

        [SsmsToggleActivity(111)]
        public bool HardwareFail { get; set; }

        [SsmsToggleActivity(112)]
        public bool HardwareWarn { get; set; }

        [SsmsToggleActivity(113)]
        public bool HardwareInformation { get; set; }

        [SsmsToggleActivity(117)]
        public bool UserChange { get; set; }

        [SsmsToggleActivity(118)]
        public bool RecordingModeChange { get; set; }
    }
}
