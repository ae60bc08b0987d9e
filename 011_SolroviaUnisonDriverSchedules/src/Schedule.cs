using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Driver.Schedules
{
    /// <summary>
    /// A schedule has an identity and a collection of schedule days.
    /// The schedule also has a type. That is the name of the CLR type
    /// this Schedule object was loaded for. For example if the schedule
    /// was read from an AccessGroup having an AccessSchedule property,
    /// then the TypeName would be "AccessSchedule". Or if it is the
    /// reader schedule the value would be "ReaderSchedule" etc.
    /// </summary>
    public class Schedule : ICloneable, IEquatable<Schedule>
    {
        /// <summary>
        /// Kept private and exposed only as IEnumerable so drivers can't change the days; only
        /// internal code adds them through AddScheduleDay.
        /// </summary>
        private readonly List<ScheduleDay> _days;

        /// <summary>
        /// Constructs an instance, caller should populate the days.
        /// </summary>
        internal Schedule()
        {
            _days = new List<ScheduleDay>();
        }

        /// <summary>
        /// Gets the unique identifier/primary key.
        /// </summary>
        public int Pk { get; internal set; }

        /// <summary>
        /// Gets the identifier object for this schedule. This is not
        /// guaranteed to be unique.
        /// </summary>
        public object Id { get; internal set; }

        /// <summary>
        /// Gets the name of the schedule.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// With a schedule loaded using LoadSchedule for a given PK and CLR type T, this
        /// returns the name of the type T. i.e. "AccessSchedule", "ReaderSchedule" etc.
        /// This will be <c>null</c> if not defined in a standard way. i.e. LoadSchedule
        /// uses GetSchedulePk internally. With that PK constructing the schedule then
        /// that means it is open, it is not tied to a <see cref="Entities.ScheduleLink"/>.
        /// </summary>
        public string TypeName { get; internal set; }

        /// <summary>
        /// Gets the collection of days in the schedule.
        /// </summary>
        public IEnumerable<ScheduleDay> Days => _days;

        /// <summary>
        /// Clone this instance (deep).
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Name is copied as well, though Equals ignores it.
            var newInstance = new Schedule
            {
                Pk = Pk,
                Id = Id,
                TypeName = TypeName,
                Name = Name
            };

            // Each day is cloned, so the copy shares no mutable day or interval with this
            // schedule.
            foreach (var d in Days.Select(d => (ScheduleDay) d.Clone()).ToList())
            {
                newInstance.AddScheduleDay(d);
            }

            return newInstance;
        }

        /// <summary>
        /// Content comparison.
        /// </summary>
        /// <param name="other">Other instance for comparison.</param>
        /// <returns>True if equal.</returns>
        public bool Equals(Schedule other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // note: don't bother comparing name
            if (other.Pk == Pk && Equals(other.Id, Id) && other.TypeName == TypeName && other.Days.SequenceEqual(Days))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Content comparison.
        /// </summary>
        /// <param name="obj">Other instance for comparison.</param>
        /// <returns>True if equal.</returns>
        public override bool Equals(object obj) => Equals(obj as Schedule);

        /// <summary>
        /// Hashcode.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode() => Pk;

        internal void AddScheduleDay(ScheduleDay scheduleDay) => _days.Add(scheduleDay);
    }
}
