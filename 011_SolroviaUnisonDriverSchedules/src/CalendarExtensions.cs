using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Driver.Schedules
{
    /// <summary>
    /// Extension methods for calendar instances.
    /// </summary>
    public static class CalendarExtensions
    {
        /// <summary>
        /// Returns all special days for the year that is represented by the indicated calendar instance.
        /// Note that all of the <see cref="CalendarDay.Recurrence"/> values are expanded to present a calendar
        /// instance that is readily usable by drivers. There is no need to have to iterate through days
        /// and recurrence types when processing a calendar.
        /// </summary>
        /// <param name="calendar">Calendar instance.</param>
        /// <returns>Immutable collection of calendar day instances.</returns>
        /// <example>
        /// <code language="cs">
        /// var calendar = driverContext.Calendars().GetActive();
        /// var yearCalendar = calendar.SpecialDaysForOneYear();
        /// driverContext.Logger.Info($"The first special day is {yearCalendar.FirstOrDefault()?.ToString() ?? "<no special day>"}");
        /// </code>
        /// </example>
        public static IReadOnlyList<CalendarDay> SpecialDaysForOneYear(this Calendar calendar)
        {
            // Copies the calendar's days so that expanding recurrences never changes the calendar
            // itself.
            var copyCalendarDays = new List<CalendarDay>();
            foreach (var calendarDay in calendar.Days)
            {
                copyCalendarDays.Add(calendarDay);
                // Only recurrence 1 (monthly) is expanded here; yearly and the other kinds keep
                // their single NextDate.
                if (calendarDay.Recurrence == 1)
                {
                    // MONTHLY  -- repeat for remaining 11 months of year
                    for (var additionalMonth = 1; additionalMonth < 12; additionalMonth++)
                    {
                        // AddMonths clamps to the month's last day, so a day on 31 Jan gives 28 or
                        // 29 Feb, 31 Mar, 30 Apr and so on. Dates in the following year come out,
                        // e.g. NextDate 15 Jun gives 15 Jul up to 15 May.
                        var newCd = new CalendarDay
                        {
                            Name = calendarDay.Name,
                            DayType = calendarDay.DayType,
                            Recurrence = calendarDay.Recurrence,
                            NextDate = calendarDay.NextDate.AddMonths(additionalMonth)
                        };
                        copyCalendarDays.Add(newCd);
                    }
                }
            }

            // filter out any before now and sort by date order
            return copyCalendarDays.Where(d => d.NextDate >= DateTime.Now.Date).OrderBy(d => d.NextDate).ToList().AsReadOnly();
        }
    }
}
