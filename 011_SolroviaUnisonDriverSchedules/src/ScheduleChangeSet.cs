using System.Collections;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Schedules
{
    /// <summary>
    /// Extended class that has an indexer to provide access to access and
    /// config schedule changes.
    /// </summary>
    public class ScheduleChangeSet : Core.ChangeSet<Schedule>, IReadOnlyList<ScheduleChange>
    {
        /// <summary>
        /// Constructs an empty instance.
        /// </summary>
        internal ScheduleChangeSet() { }

        /// <summary>
        /// Constructs an instance with the list of changes and the version.
        /// </summary>
        /// <param name="changes">List of changes.</param>
        /// <param name="version">Version (number) of the set of changes.</param>
        internal ScheduleChangeSet(IEnumerable<ScheduleChange> changes, long version) : base(changes, version) { }

        /// <summary>
        /// Indexer that returns the <see cref="ScheduleChange"/> at the given
        /// index position. It is caller's responsibility to test the change kind.
        /// An <see cref="System.IndexOutOfRangeException"/> is thrown if
        /// the index is not valid. Use the Count property to determine the
        /// number of entries in the collection.
        /// </summary>
        /// <param name="index">0-based index.</param>
        /// <returns>Schedule change instance.</returns>
        public new ScheduleChange this[int index] => base[index] as ScheduleChange;

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>Enumerator of change set.</returns>
        public new IEnumerator<ScheduleChange> GetEnumerator() => GetChangesAs<ScheduleChange>().GetEnumerator();

        /// <summary>
        /// Gets the instance count.
        /// </summary>
        int IReadOnlyCollection<ScheduleChange>.Count => base.Count;

        /// <summary>
        /// Both enumerators return the changes cast to ScheduleChange, so plain foreach and LINQ
        /// see the same items.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetChangesAs<ScheduleChange>().GetEnumerator();
    }
}
