/*
 * Activity kinds numbered 0 to 4, and status kinds with fixed, non-sequential codes.
 */
namespace SSMS.Schema.Statuses
{
    public enum ActivityType
    {
        None   = 0,
        Toggle = 1,
        ToggleAccess=2,
        Set    = 3,
        Clear  = 4
    }

    public enum StatusType
    {
        Disabled = 48,
        Alarm = 69,
        Event = 28
    }
}
