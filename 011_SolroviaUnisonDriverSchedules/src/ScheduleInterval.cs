using System;

namespace Solrovia.Unison.Driver.Schedules
{
    /// <summary>
    /// An interval in a schedule. If day spans 0 to 1439 inclusive, then
    /// this is an interval within that day that starts at a given minute
    /// and and is a certain length (in minutes). Note this does not support
    /// intervals that carry over between days. i.e. it must start and end
    /// within 0 to 1439 inclusive.
    /// </summary>
    public class ScheduleInterval : ICloneable, IEquatable<ScheduleInterval>
    {
        /// <summary>
        /// Constructs an always on interval spanning the whole day.
        /// <code language="cs">
        /// new ScheduleInterval()
        /// {
        ///     Start = 0,
        ///     Length = 1440,
        ///     Level = 1
        /// }
        /// </code>
        /// </summary>
        public static ScheduleInterval AlwaysOn => new ScheduleInterval
        {
            Start = 0,
            Length = 1440,
            Level = 1
        };

        /// <summary>
        /// Constructs an always off interval spanning the whole day.
        /// <code language="cs">
        /// new ScheduleInterval()
        /// {
        ///     Start = 0,
        ///     Length = 1440,
        ///     Level = 0
        /// }
        /// </code>
        /// </summary>
        public static ScheduleInterval AlwaysOff => new ScheduleInterval
        {
            Start = 0,
            Length = 1440,
            Level = 0
        };

        /// <summary>
        /// Gets the level of the schedule interval, 0 or 1 (closed or open).
        /// </summary>
        public int Level { get; internal set; }

        /// <summary>
        /// Gets the start time of day in minutes.
        /// </summary>
        public int Start { get; internal set; }

        /// <summary>
        /// Gets the length of time of the interval in minutes.
        /// </summary>
        public int Length { get; internal set; }

        /// <summary>
        /// Gets the effective end minute of day, a combination of the <see cref="Start"/> and
        /// <see cref="Length"/> values together. E.g. if Start is 0 Length is 60, then End is 60.
        /// </summary>
        public int End => Start + Length;

        /// <summary>
        /// Gets the start time (DateTime value) for this interval instance.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                // E.g. Start 605 gives hours 10 and minutes 5, i.e. 10:05.
                var hours = Start / 60;
                var minutes = Start - (60 * hours);
                // A start at or past 1440 cannot fit a time of day and is shown as 00:00.
                if (hours > 23)
                {
                    hours = minutes = 0;
                }

                return new DateTime(1, 1, 1, hours, minutes, 0);
            }
        }

        /// <summary>
        /// Gets the end time (DateTime value) for this interval instance.
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                // An interval ending at 1440 or later (e.g. AlwaysOn) returns midnight, as
                // DateTime on 1 Jan 0001 has no 24:00; ToString prints "24:00" for this case.
                if (End > 1439)
                {
                    return new DateTime(1, 1, 1, 0, 0, 0);
                }

                // For End up to 1439 the result stays on the same day, e.g. Start 60 Length 90
                // gives 02:30.
                return StartTime.AddMinutes(Length);
            }
        }

        /// <summary>
        /// Clone this instance (deep).
        /// </summary>
        /// <returns></returns>
        public object Clone() => new ScheduleInterval
        {
            Level = Level,
            Start = Start,
            Length = Length
        };

        /// <summary>
        /// Content comparison.
        /// </summary>
        /// <param name="other">Other instance to compare.</param>
        /// <returns>True if match.</returns>
        public bool Equals(ScheduleInterval other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            if (Level == other.Level && Start == other.Start && Length == other.Length)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Content comparison.
        /// </summary>
        /// <param name="obj">Other instance cast as an object to compare.</param>
        /// <returns>True if match.</returns>
        public override bool Equals(object obj) => Equals(obj as ScheduleInterval);

        /// <summary>
        /// Hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                hash = hash * 23 + Level.GetHashCode();
                hash = hash * 23 + Start.GetHashCode();
                hash = hash * 23 + Length.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// String implementation of one schedule interval, it takes the form:
        /// <code>
        /// hh:mm - hh:mm (Level=l)
        /// </code>
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString() => $"{StartTime:HH:mm} - {(End > 1439 ? "24:00" : EndTime.ToString("HH:mm"))} (Level={Level})";
    }
}
