namespace Solrovia.Unison.Driver.Schedules
{
    /// <summary>
    /// Extends the change class with an accessor (for the schedule change).
    /// </summary>
    public class ScheduleChange : Core.Change<Schedule>
    {
        /// <summary>
        /// Accessor property for the schedule change data.
        /// </summary>
        public Schedule Schedule => ChangeData;
    }
}
