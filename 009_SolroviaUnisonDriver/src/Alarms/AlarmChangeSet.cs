using System.Collections;
using System.Collections.Generic;
using Solrovia.Unison.Driver.Core;

namespace Solrovia.Unison.Driver.Alarms
{
	/// <summary>
	/// Unison driver alarm change set class 
	/// </summary>
	public class AlarmChangeSet : ChangeSet<AlarmInfo>, IReadOnlyList<AlarmChange>
    {
        /// <summary>
        /// Internal so that only this assembly builds change sets; the version is the highest row
        /// version the set covers.
        /// </summary>
        internal AlarmChangeSet(IEnumerable<AlarmChange> changes, long version) : base(changes, version)
        {
        }
        
        /// <summary>
        /// Gets the <see cref="AlarmChange"/> at a specified index
        /// </summary>
        /// <param name="index">The index</param>
        /// <returns><see cref="AlarmChange"/> object</returns>
        public new AlarmChange this[int index] => base[index] as AlarmChange;
        
        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="AlarmChange"/>.
        /// </summary>
        /// <returns></returns>
        public new IEnumerator<AlarmChange> GetEnumerator() => GetChangesAs<AlarmChange>().GetEnumerator();

        /// <summary>
        /// The non-generic enumerator also yields AlarmChange, so callers using either interface
        /// see the same items.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetChangesAs<AlarmChange>().GetEnumerator();
    }
}
