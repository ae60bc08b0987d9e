using System;

namespace Solrovia.Unison.Driver.Schedules
{
    /// <summary>
    /// Extension methods for the schedules module.
    /// </summary>
    public static class ScheduleExtensions
    {
        /// <summary>
        /// Indicates if the specified date time represents midnight, i.e. the time of day exactly 00:00:00.
        /// </summary>
        /// <param name="dateTime">The date/time to check.</param>
        /// <returns>True if exactly midnight.</returns>
        // ReSharper disable once InconsistentNaming
        public static bool IsMidnight(this DateTime dateTime) => dateTime.Hour == 0 && dateTime.Minute == 0 && dateTime.Second == 0;
    }
}
