/*
 * Maps activity codes onto boolean status flags for SSMNodeType.INTRUSION_AREA nodes; the class
 * attribute makes that binding. Each property carries numeric activity codes in attributes.
 * SsmsSetActivity and SsmsClearActivity split a property's codes into two lists, while
 * SsmsToggleActivity gives codes with no such split. No property here has an SsmsAlarmCategory
 * attribute.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace SSMS.Schema.Statuses
{
    [SsmsDeviceTypeStatuses(Nodes.SSMNodeType.INTRUSION_AREA)]
    public class AreaStatuses : SsmsStatuses
    {
        /// <summary>
        /// Disarmed has six set codes and six clear codes. Code 195 is also one of InAlarm's clear
        /// codes, so that one activity number is attached to two properties with opposite roles.
        /// </summary>
        [SsmsSetActivity(195)]
        [SsmsSetActivity(101)]
        [SsmsSetActivity(272)]
        [SsmsSetActivity(316)]
        [SsmsSetActivity(509)]
        [SsmsSetActivity(16994)]
        [SsmsClearActivity(100)]
        [SsmsClearActivity(194)]
        [SsmsClearActivity(273)]
        [SsmsClearActivity(315)]
        [SsmsClearActivity(506)]
        [SsmsClearActivity(16993)]
        public bool Disarmed { get; set; }

        /// <summary>
        /// LateToArm, like several flags below, lists more than one toggle code; any of 196, 507 or
        /// 19521 is tied to it.
        /// </summary>
        [SsmsToggleActivity(196)]
        [SsmsToggleActivity(507)]
        [SsmsToggleActivity(19521)]
        public bool LateToArm { get; set; }

        [SsmsToggleActivity(576)]
        [SsmsToggleActivity(19524)]
        public bool LateToDisarm { get; set; }

        [SsmsToggleActivity(17729)]
        public bool EarlyToArm { get; set; }

        [SsmsToggleActivity(510)]
        public bool EarlyToDisarm { get; set; }

        [SsmsToggleActivity(20292)]
        public bool OutsideScheduleDisarm { get; set; }

        [SsmsToggleActivity(282)]
        [SsmsToggleActivity(356)]
        public bool PartialArm { get; set; }

        [SsmsToggleActivity(502)]
        [SsmsToggleActivity(17010)]
        public bool FailedToArm { get; set; }

        /// <summary>
        /// InAlarm has five set codes but four clear codes. The last clear code, 195, is shared
        /// with Disarmed's set list.
        /// </summary>
        [SsmsSetActivity(140)]
        [SsmsSetActivity(214)]
        [SsmsSetActivity(287)]
        [SsmsSetActivity(331)]
        [SsmsSetActivity(17001)]
        [SsmsClearActivity(141)]
        [SsmsClearActivity(543)]
        [SsmsClearActivity(17002)]
        [SsmsClearActivity(195)]
        public bool InAlarm { get; set; }

        [SsmsToggleActivity(127)]
        public bool SilenceLocalAlarm { get; set; }

        [SsmsToggleActivity(143)]
        public bool AlarmClearedOnPanel { get; set; }

        [SsmsToggleActivity(508)]
        public bool RecentArm { get; set; }

        /// <summary>
        /// Entry, exit and pre-alarm timer starts and stops are six separate toggle flags with
        /// consecutive codes 16995 to 17000. They are not three flags with set and clear pairs.
        /// </summary>
        [SsmsToggleActivity(16995)]
        public bool EntryTimerStart { get; set; }

        [SsmsToggleActivity(16996)]
        public bool EntryTimerStop { get; set; }

        [SsmsToggleActivity(16997)]
        public bool ExitTimerStart { get; set; }

        [SsmsToggleActivity(16998)]
        public bool ExitTimerStop { get; set; }

        [SsmsToggleActivity(16999)]
        public bool PreAlarmTimerStart { get; set; }

        [SsmsToggleActivity(17000)]
        public bool PreAlarmTimerStop { get; set; }

        [SsmsToggleActivity(537)]
        public bool WalkTestStart { get; set; }

        [SsmsToggleActivity(538)]
        public bool WalkTestStop { get; set; }

        [SsmsToggleActivity(17004)]
        public bool ArmTimeChange { get; set; }

        [SsmsToggleActivity(17009)]
        public bool IntrusionOperationWarning { get; set; }

        [SsmsToggleActivity(503)]
        public bool AutoArm { get; set; }

        [SsmsToggleActivity(104)]
        [SsmsToggleActivity(314)]
        public bool AutoArmAbort { get; set; }

        /// <summary>
        /// AutoArmDelay gathers four toggle codes: 128, 283, 504 and 317.
        /// </summary>
        [SsmsToggleActivity(128)]
        [SsmsToggleActivity(283)]
        [SsmsToggleActivity(504)]
        [SsmsToggleActivity(317)]
        public bool AutoArmDelay { get; set; }

        [SsmsToggleActivity(290)]
        public bool CommandFail { get; set; }
    }
}
