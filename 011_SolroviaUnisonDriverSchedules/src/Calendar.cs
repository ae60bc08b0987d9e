using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Schedules
{
    /// <summary>
    /// A calendar has a version (number), and a collection of calendar days.
    /// </summary>
    public class Calendar
    {
        /// <summary>
        /// The days are copied into a new list, so changing the caller's collection later leaves
        /// the calendar unchanged.
        /// </summary>
        internal Calendar(string calenderName, IEnumerable<CalendarDay> days, long version)
        {
            Name = calenderName;
            Days = new List<CalendarDay>(days);
            Version = version;
        }
        
        /// <summary>
        /// Name of calendar.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Collection of calendar days.
        /// </summary>
        public IEnumerable<CalendarDay> Days { get; private set; }

        /// <summary>
        /// Version of calendar.
        /// </summary>
        internal long Version { get; private set; }
    }
}
