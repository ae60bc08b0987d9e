/*
 * Holds a node's resolved schedule with its creation version, current version and deleted flag.
 */
namespace Solrovia.Unison.Driver.Schedules.Manager
{
    internal class ScheduleInfo
    {
        public long CreateVersion { get; set; }
        public long Version { get; set; }
        public bool IsDeleted { get; set; }
        public Schedule Schedule { get; set; }
    }
}
