/*
 * Numbers three recycle modes: none, new alarms only, or new and acknowledged.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum AlarmRecycleMode
    {
        None = 0,
        NewOnly = 1,
        NewAndAcknowledged = 2
    }
}
