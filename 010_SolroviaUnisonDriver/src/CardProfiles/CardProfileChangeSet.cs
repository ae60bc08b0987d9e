/*
 * Presents a generic card profile change set as a read-only list of CardProfileChange items, with
 * indexing, enumeration and count all delegating to the base set.
 */
using Solrovia.Unison.Driver.Core;
using System.Collections;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.CardProfiles
{
    public class CardProfileChangeSet : ChangeSet<CardProfileInfo>, IReadOnlyList<CardProfileChange>
    {

        internal CardProfileChangeSet(IEnumerable<CardProfileChange> changes, long version) : base(changes, version) { }

        /// <summary>
        /// Yields null for an entry that is not a CardProfileChange.
        /// </summary>
        public CardProfileChange this[int index] => base[index] as CardProfileChange;

        public IEnumerator<CardProfileChange> GetEnumerator() => GetChangesAs<CardProfileChange>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetChangesAs<CardProfileChange>().GetEnumerator();

        int IReadOnlyCollection<CardProfileChange>.Count => base.Count;
    }
}
