using System;

namespace Solrovia.Unison.Driver.Schedules
{
    /// <summary>
    /// An entry in the calendar.
    /// </summary>
    public class CalendarDay
    {
        internal CalendarDay() { }

        /// <summary>
        /// The name of the calendar day.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the day type object.
        /// </summary>
        public DayType DayType { get; internal set; }

        /// <summary>
        /// Gets the next date that corresponds to this calendar day.
        /// </summary>
        public DateTime NextDate { get; internal set; }

        /// <summary>
        /// Gets the recurrence value, used to calculate the <see cref="NextDate"/>.
        /// </summary>
        public int Recurrence { get; internal set; }
        
        /// <summary>
        /// Returns a friendly string representation of the day.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString() => $"{Name} [Day Type: {DayType}] Next date: {NextDate:yyyy-MM-dd} (Recurrence: {ToRecurrenceString()})";

        private string ToRecurrenceString()
        {
            // The names follow the codes; only 1 (monthly) is expanded by SpecialDaysForOneYear.
            switch (Recurrence)
            {
                case 0: return "Never";
                case 1: return "Monthly";
                case 2: return "Yearly";
                case 3: return "Easter";
                case 4: return "AllSaints";
                case 5: return "MidSummer";
                default: return "Unknown";
            }
        }
    }
}
