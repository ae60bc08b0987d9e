/*
 * Declares status flags for MONITORPOINT_DEVICE nodes. CircuitOpen, CircuitShorted and
 * MonitorPointAlarm have different set codes but share clear code 20590, so that single activity
 * is attached to all three. The sequence and open/closed flags use toggle codes only.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace SSMS.Schema.Statuses
{
    [SsmsDeviceTypeStatuses(Nodes.SSMNodeType.MONITORPOINT_DEVICE)]
    public class InputStatuses : SsmsStatuses
    {
        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsSetActivity(19567)]
        [SsmsClearActivity(20590)]
        public bool CircuitOpen { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsSetActivity(19571)]
        [SsmsClearActivity(20590)]
        public bool CircuitShorted { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.Intrusion)]
        [SsmsSetActivity(20577)]
        [SsmsClearActivity(20590)]
        public bool MonitorPointAlarm { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsSetActivity(21601)]
        [SsmsClearActivity(21618)]
        public bool Tamper { get; set; }

        [SsmsToggleActivity(17525)]
        public bool AlarmPanelEntrySequence { get; set; }

        [SsmsToggleActivity(17526)]
        public bool AlarmPanelExitSequence { get; set; }

        [SsmsToggleActivity(17524)]
        public bool AlarmPanelSequence { get; set; }

        [SsmsToggleActivity(20579)]
        public bool MonitorPointClosed { get; set; }

        [SsmsToggleActivity(20591)]
        public bool MonitorPointOpenMonitorPointOpen { get; set; }

        /// <summary>
        /// BacnetMonitorPointPseudo lists two toggle codes, 22893 and 31085.
        /// </summary>
        [SsmsToggleActivity(22893)]
        [SsmsToggleActivity(31085)]
        public bool BacnetMonitorPointPseudo { get; set; }

        /// <summary>
        /// ReaderGroupStatuses has a property with this same name, but it uses toggle codes
        /// 19041/19054 instead of this set/clear pair, 9738/9739.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsSetActivity(9738)]
        [SsmsClearActivity(9739)]
        public bool MonitorPointTamperAlarm { get; set; }
    }
}
