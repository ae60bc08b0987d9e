/*
 * Lists the kinds of alarm history entry, with fixed values 0 to 14. Each value is assigned
 * explicitly, so adding or reordering members does not change existing numbers.
 */
namespace WELNETEC.DataAccessLayer
{
    public enum AlarmHistoryType
    {
        AlarmActive = 0,
        AlarmInactive = 1,
        AlarmAcknowledge = 2,
        AlarmDeAcknowledge = 3,
        AlarmRestore = 4,
        AlarmClose = 5,
        AlarmTakenOver = 6,
        ActionPlanStep = 7,
        ActionPlanState = 8,
        Command = 9,
        ManualAction = 10,
        QuickCommand = 11,
        KeyShortcut = 12,
        AutoAction = 13,
        Other = 14,
    }
}
