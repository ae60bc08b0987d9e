/*
 * Exposes one lookup that returns the currently active calendar to callers.
 */
using Solrovia.Unison.Driver.Schedules;

namespace Solrovia.Unison.Driver.Schedules
{
    public interface ICalendarProvider
    {
        Calendar GetActive();
    }
}
