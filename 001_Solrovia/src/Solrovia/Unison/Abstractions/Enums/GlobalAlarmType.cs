/*
 * Numbers global alarm kinds from 0 to 33 without gaps: single alarm kinds, the three group values
 * 21 to 23, then further single kinds.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum GlobalAlarmType
    {
        /// <summary>
        /// FireAlarm is 0, so a default GlobalAlarmType value reads as FireAlarm.
        /// </summary>
        FireAlarm = 0,

        Assault = 1,

        DisorderAlarm = 2,

        PanicAlarm = 3,

        Intrusion = 4,

        AccessControlAlarm = 5,

        Evacuation = 6,

        EnvironmentAlarm = 7,

        EnvironmentWarning = 8,

        Tamper = 9,

        Fault = 10,

        ZoneArmingError = 11,

        ServiceAlarm = 12,

        SystemErrorCritical = 13,

        SystemError = 14,

        SystemWarning = 15,

        SystemMessage = 16,

        FirePrewarning = 17,

        FireHeavyAlarm = 18,

        FireDependentAlarm = 19,

        FireAlertAnnunciationAlarm = 20,

        //ALARM GROUPS
        SystemWarningMultiAlarm = 21,

        /// <summary>
        /// From 21 to 23 the values are alarm groups, not single alarm kinds.
        /// </summary>
        SystemMessageMultiAlarm = 22,

        AlarmPanelEventMultiAlarm = 23,

        /// <summary>
        /// After the groups, values 24 to 33 are single kinds again, so a range test for groups
        /// must cover only 21 to 23.
        /// </summary>
        ComError = 24,

        ComWarning = 25,

        Configuration = 26,

        NodeBusy = 27,

        NodeError = 28,

        ALERT = 29,

        DEPENDENT_SUMMARY = 30,

        Miscellaneous = 31,

        ForcedEntry = 32,

        DoorUnsecured = 33,
    }
}
