/*
 * Lists the kinds of schedule change; None is first, so it is the enum's default value.
 */
namespace Solrovia.Unison.Driver.Schedules
{


    public enum ScheduleChangeType
    {
        None,
        Added,
        Updated,
        Deleted
    }

}
