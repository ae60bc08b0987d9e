using System;

namespace Solrovia.Unison.Driver.Schedules
{
    /// <summary>
    /// A day type.
    /// </summary>
    public class DayType: ICloneable, IEquatable<DayType>
    {
        internal DayType() { }

        /// <summary>
        /// Gets the numeric index of the day type.
        /// </summary>
        public int Index { get; internal set; }

        /// <summary>
        /// Gets the name of the day type. This is callers responsibility to ensure
        /// that the indexing of names matches the logic expected for the indexed name.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the <see cref="System.DayOfWeek"/> enumeration value if this day type has a specific day of the week
        /// association, <c>null</c> otherwise.
        /// </summary>
        public DayOfWeek? DayOfWeek { get; internal set; }

        internal int Pk { get; set; }

        internal long Version { get; set; }

        /// <summary>
        /// Gets the string representation of this instance.
        /// </summary>
        /// <returns></returns>
        public override string ToString() => Name ?? "";

        /// <summary>
        /// Clone this instance (deep).
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new DayType
            {
                Index = Index,
                Name = Name,
                DayOfWeek = DayOfWeek,
                Pk = Pk,
                Version = Version
            };
        }
        
        /// <summary>
        /// Content comparison.
        /// </summary>
        /// <param name="other">Other instance.</param>
        /// <returns></returns>
        public bool Equals(DayType other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // Pk and Version are compared as well, so the same day type at a different version
            // does not count as equal.
            if (Index == other.Index &&
                Name == other.Name &&
                DayOfWeek == other.DayOfWeek &&
                Pk == other.Pk &&
                Version == other.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Content comparison.
        /// </summary>
        /// <param name="obj">Other object.</param>
        /// <returns></returns>
        public override bool Equals(object obj) => Equals(obj as DayType);

        /// <summary>
        /// Hashcode implementation of instance.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Overflow must wrap, not throw; Version is cut down to int, so versions differing
            // only in high bits hash the same, which is allowed.
            unchecked
            {
                int hash = 17;

                hash = hash * 23 + Index;
                hash = hash * 23 + (Name == null ? 0 : Name.GetHashCode());
                hash = hash * 23 + (DayOfWeek == null ? 0 : DayOfWeek.GetHashCode());
                hash = hash * 23 + Pk;
                hash = hash * 23 + (int)Version;

                return hash;
            }
        }
    }
}
