/*
 * Lists status flags for NODE_DEVICE nodes. Besides activity-code attributes, many properties
 * carry SsmsAlarmCategory with a GlobalAlarmType, and NodeTamper alone also carries
 * SsmsReservedEvent. Most flags use a single SsmsToggleActivity code. NodeTamper, AcPowerFail and
 * ControllerCommsFailed use SsmsSetActivity/SsmsClearActivity instead, and the first two have two
 * pairs each.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace SSMS.Schema.Statuses
{
    [SsmsDeviceTypeStatuses(Nodes.SSMNodeType.NODE_DEVICE)]
    public class DeviceStatuses : SsmsStatuses
    {
        /// <summary>
        /// The category is written as a cast of the number 21 rather than a named GlobalAlarmType
        /// member; UnknownError uses the same cast. This property has an alarm category but no
        /// activity code at all.
        /// </summary>
        [SsmsAlarmCategory((GlobalAlarmType)21)]
        public bool UnknownDeviceEvent { get; set; }

        /// <summary>
        /// NodeBuffer75PercentFull is in the DEPENDENT_SUMMARY category, while NodeBufferOverflow
        /// (17007) below is in SystemError.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.DEPENDENT_SUMMARY)]
        [SsmsToggleActivity(16958)]
        public bool NodeBuffer75PercentFull { get; set; }

        [SsmsToggleActivity(17005)]
        public bool StatusRemoteAreaRequest { get; set; }

        [SsmsToggleActivity(17006)]
        public bool ArmRemoteAreaRequest { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.SystemError)]
        [SsmsToggleActivity(17007)]
        public bool NodeBufferOverflow { get; set; }

        [SsmsToggleActivity(17008)]
        public bool DisarmRemoteAreaRequest { get; set; }

        [SsmsToggleActivity(17522)]
        public bool CardDataRequest { get; set; }

        [SsmsToggleActivity(17763)]
        public bool LeastUsedCardDeleted { get; set; }

        [SsmsToggleActivity(18019)]
        public bool CommandRejectedNodeLockedOut { get; set; }

        /// <summary>
        /// NodeUnlockPossibleSyncProblems lists two toggle codes, 18028 and 9769.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.DEPENDENT_SUMMARY)]
        [SsmsToggleActivity(18028)]
        [SsmsToggleActivity(9769)]
        public bool NodeUnlockPossibleSyncProblems { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.SystemError)]
        [SsmsToggleActivity(18039)]
        public bool NodeFirmwareError { get; set; }

        /// <summary>
        /// Code 18546 is also the only code on AccessRequestedPCDoorControl, which has no alarm
        /// category, so one activity number is attached to both properties.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.ALERT)]
        [SsmsToggleActivity(18546)]
        public bool AccessRequested { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.SystemError)]
        [SsmsToggleActivity(18551)]
        public bool NodeHardwareError { get; set; }

        [SsmsToggleActivity(18804)]
        public bool TriggerOperation { get; set; }

        /// <summary>
        /// NodeTamper has two independent set/clear pairs, 9505/9504 and 20083/20078; in each pair
        /// the set code is the larger number. It is also the only property marked with
        /// SsmsReservedEvent, here EventGlobalType.Tampered.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsReservedEvent(EventGlobalType.Tampered)]
        [SsmsSetActivity(9505)]
        [SsmsClearActivity(9504)]
        [SsmsSetActivity(20083)]
        [SsmsClearActivity(20078)]
        public bool NodeTamper { get; set; }

        /// <summary>
        /// AcPowerFail also has two pairs, 9741/9740 and 20582/20594. In the second pair the clear
        /// code is the larger number.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.DEPENDENT_SUMMARY)]
        [SsmsSetActivity(9741)]
        [SsmsClearActivity(9740)]
        [SsmsSetActivity(20582)]
        [SsmsClearActivity(20594)]
        public bool AcPowerFail { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.DEPENDENT_SUMMARY)]
        [SsmsToggleActivity(20592)]
        public bool NodePoweredDown { get; set; }

        /// <summary>
        /// The Request... flags take toggle codes 21076 and 21089 through 21114, with gaps, and
        /// none has an alarm category.
        /// </summary>
        [SsmsToggleActivity(21076)]
        public bool RequestLargeTextFile { get; set; }

        [SsmsToggleActivity(21089)]
        public bool RequestAreaFile { get; set; }

        [SsmsToggleActivity(21090)]
        public bool RequestNodeLockoutFile { get; set; }

        [SsmsToggleActivity(21091)]
        public bool RequestCardFile { get; set; }

        [SsmsToggleActivity(21092)]
        public bool RequestDoorsFile { get; set; }

        [SsmsToggleActivity(21096)]
        public bool RequestHolidayFile { get; set; }

        [SsmsToggleActivity(21097)]
        public bool RequestIfThenFile { get; set; }

        [SsmsToggleActivity(21100)]
        public bool RequestLogicalFunctions { get; set; }


        [SsmsToggleActivity(21101)]
        public bool RequestMonitorPointFile { get; set; }

        [SsmsToggleActivity(21104)]
        public bool RequestPinLengthFile { get; set; }

        [SsmsToggleActivity(21106)]
        public bool RequestReaderFile { get; set; }

        [SsmsToggleActivity(21107)]
        public bool RequestScheduledCommands { get; set; }

        [SsmsToggleActivity(21108)]
        public bool RequestTimeCodeFile { get; set; }

        [SsmsToggleActivity(21109)]
        public bool RequestDialUpFile { get; set; }

        [SsmsToggleActivity(21110)]
        public bool RequestDaylightSavings { get; set; }

        [SsmsToggleActivity(21112)]
        public bool RequestTextFile { get; set; }

        [SsmsToggleActivity(21114)]
        public bool RequestMiscFiles { get; set; }

        /// <summary>
        /// NodeClockAdvanced (21345) and NodeClockRetarded (21362) are separate toggle flags.
        /// </summary>
        [SsmsToggleActivity(21345)]
        public bool NodeClockAdvanced { get; set; }


        [SsmsToggleActivity(21347)]
        public bool ScheduledOperation { get; set; }

        [SsmsToggleActivity(21362)]
        public bool NodeClockRetarded { get; set; }

        [SsmsToggleActivity(21365)]
        public bool StartUpTransaction { get; set; }

        [SsmsAlarmCategory((GlobalAlarmType)21)]
        [SsmsToggleActivity(21862)]
        public bool UnknownError { get; set; }

        [SsmsToggleActivity(18546)]
        public bool AccessRequestedPCDoorControl { get; set; }

        [SsmsToggleActivity(17530)]
        public bool Card_Identifier_Request { get; set; }

        /// <summary>
        /// ControllerCommsFailed is a SystemError flag with set code 16742 and clear code 16754.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.SystemError)]
        [SsmsSetActivity(16742)]
        [SsmsClearActivity(16754)]
        public bool ControllerCommsFailed { get; set; }

        /// <summary>
        /// The time-code limit cleared (15001) and 95 percent full (15000) events are separate
        /// toggle flags, not a set/clear pair on one property.
        /// </summary>
        [SsmsToggleActivity(15001)]
        public bool NodeTimeCodeLimitCleared { get; set; }

        [SsmsToggleActivity(15000)]
        public bool NodeTimeCodes95PercentFull { get; set; }

        [SsmsToggleActivity(19558)]
        public bool TooManyLoginFailures { get; set; }

        /// <summary>
        /// NodeTimedOut carries DEPENDENT_SUMMARY with a single toggle code, 20084.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.DEPENDENT_SUMMARY)]
        [SsmsToggleActivity(20084)]
        public bool NodeTimedOut { get; set; }
    }
}
