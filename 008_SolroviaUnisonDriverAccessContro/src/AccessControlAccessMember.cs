/*
 * Holds one member of an access group: a node key, a validity window that defaults to the full
 * DateTimeOffset range, and optional entry and exit schedules, each stored both as a key and as an
 * object. Clone copies every property and clones both schedules, so a copy can be changed without
 * touching its source. Equals compares all eight properties, while GetHashCode mixes only a subset
 * of them, which still keeps members that compare equal on the same hash.
 */
using System;
using Solrovia.Unison.Driver.Schedules;

namespace Solrovia.Unison.Driver.AccessControl
{
    /// <summary>
    /// Documented in Solrovia.Unison.Driver.AccessControl.dll
    /// </summary>
    public class AccessControlAccessMember : ICloneable, IEquatable<AccessControlAccessMember>
    {
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public string Name { get; internal set; }
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public int NodePk { get; internal set; }
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public DateTimeOffset ValidFrom { get; internal set; } = DateTimeOffset.MinValue;
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public DateTimeOffset ValidUntil { get; internal set; } = DateTimeOffset.MaxValue;
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public int? AccessScheduleInPk { get; internal set; }
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public Schedule AccessScheduleIn { get; internal set; }
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public int? AccessScheduleOutPk { get; internal set; }
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public Schedule AccessScheduleOut { get; internal set; }

        /// <inheritdoc />
        public object Clone()
        {
            // Schedules are cloned through the null-conditional call, so a null schedule stays
            // null in the copy instead of throwing; the keys, dates and name are copied as they
            // are.
            return new AccessControlAccessMember()
            {
                Name = this.Name,
                NodePk = this.NodePk,
                AccessScheduleInPk = this.AccessScheduleInPk,
                AccessScheduleIn = (Schedule)this.AccessScheduleIn?.Clone(),
                AccessScheduleOutPk = this.AccessScheduleOutPk,
                AccessScheduleOut = (Schedule)this.AccessScheduleOut?.Clone(),
                ValidFrom = this.ValidFrom,
                ValidUntil = this.ValidUntil
            };
        }

        /// <inheritdoc />
        public bool Equals(AccessControlAccessMember other)
        {
            // The same reference short-circuits the property comparison.
            if (ReferenceEquals(this, other)) return true;
            // Null ends here as not equal, and so does any non-member object passed through the
            // object overload.
            if (other == null) return false;

            // Schedules go through static object.Equals, which handles a null on either side
            // before calling the schedule's own Equals; the DateTimeOffset comparisons match on
            // the instant, so the same moment written with different offsets counts as equal.
            return other.Name == this.Name
                   && other.NodePk == this.NodePk
                   && other.AccessScheduleInPk == this.AccessScheduleInPk
                   && Equals(other.AccessScheduleIn, this.AccessScheduleIn)
                   && other.AccessScheduleOutPk == this.AccessScheduleOutPk
                   && Equals(other.AccessScheduleOut, this.AccessScheduleOut)
                   && other.ValidFrom == this.ValidFrom
                   && other.ValidUntil == this.ValidUntil;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // The as cast turns any other type into null, which the typed overload then reports as
            // not equal.
            return Equals(obj as AccessControlAccessMember);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Uses the exit schedule key (null read as 0) and both dates, all of which Equals also
            // compares, so equal members hash alike; for example, with no exit key the result is
            // (0 + ValidFrom hash) × 23 + ValidUntil hash.
            return ((this.AccessScheduleOutPk ?? 0) * 23
                    + this.ValidFrom.GetHashCode()) * 23 + this.ValidUntil.GetHashCode();
        }
    }
}
