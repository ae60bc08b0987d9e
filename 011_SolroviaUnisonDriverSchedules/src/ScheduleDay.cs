using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Driver.Schedules
{
    /// <summary>
    /// A single day in a schedule.
    /// </summary>
    public class ScheduleDay : ICloneable, IEquatable<ScheduleDay>
    {
        /// <summary>
        /// Private so intervals are only added through the internal methods; order matters, as
        /// Equals compares intervals in sequence.
        /// </summary>
        private readonly List<ScheduleInterval> _intervals;

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        internal ScheduleDay()
        {
            _intervals = new List<ScheduleInterval>();
        }

        /// <summary>
        /// Gets the day type.
        /// </summary>
        public DayType DayType { get; internal set; }

        /// <summary>
        /// Gets the collection of intervals.
        /// </summary>
        public IEnumerable<ScheduleInterval> Intervals => _intervals;

        /// <summary>
        /// Clone this instance (deep).
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // DayType is dereferenced here, so cloning a day with a null DayType throws, although
            // GetHashCode and ToString allow null.
            var newInstance = new ScheduleDay {DayType = (DayType) DayType.Clone()};

            newInstance.AddIntervals(Intervals.Select(i => (ScheduleInterval) i.Clone()).ToList());

            return newInstance;
        }

        /// <summary>
        /// Content comparison.
        /// </summary>
        /// <param name="other">Other instance for comparison.</param>
        /// <returns>True if equal.</returns>
        public bool Equals(ScheduleDay other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // DayType.Equals is called on this day's DayType, so a null DayType here throws rather
            // than returning false.
            if (DayType.Equals(other.DayType) && other.Intervals.SequenceEqual(Intervals))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Content comparison.
        /// </summary>
        /// <param name="obj">Other object for comparison.</param>
        /// <returns>True if equal.</returns>
        public override bool Equals(object obj) => Equals(obj as ScheduleDay);

        /// <summary>
        /// Generates the hash code, a combination of the day type and intervals.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Overflow is expected in the multiply and add and must wrap instead of throwing.
            unchecked
            {
                var hash = 17;
                if (DayType != null)
                {
                    hash = hash * 23 + DayType.GetHashCode();
                }

                // Follows interval order, matching Equals, which compares intervals in sequence.
                foreach (var item in Intervals)
                {
                    hash = hash * 23 + item.GetHashCode();
                }

                return hash;
            }
        }

        internal void AddInterval(ScheduleInterval interval) => _intervals.Add(interval);
        internal void AddIntervals(IEnumerable<ScheduleInterval> intervals) => _intervals.AddRange(intervals);

        /// <summary>
        /// Generates a string representation of the schedule day instance. This includes
        /// the day type and open periods for the day.
        /// </summary>
        /// <returns>String representation of instance.</returns>
        public override string ToString() => "DayType: " + (DayType == null ? "Unknown" : DayType.Name)

                                             + " Intervals: " + string.Join(" ",
                                               // only output open periods
                                               Intervals.Where(i => i.Level == 1)
                                                        .Select(i => $"[{i}]"));
    }
}
