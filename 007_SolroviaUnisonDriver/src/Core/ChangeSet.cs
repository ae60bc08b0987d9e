/*
 * Collects Change<T> items in insertion order along with a version, and exposes them by index, by
 * enumeration or as projections.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Driver.Core
{
    public class ChangeSet<T>
    {
        private readonly List<Change<T>> _changes;

        internal long Version { get; private set; }

        internal ChangeSet() : this(0) { }

        internal ChangeSet(long version) : this(null, version) { }

        internal ChangeSet(IEnumerable<Change<T>> changes, long version)
        {
            // A null sequence yields an empty set; the given items are copied into a new list.
            _changes = new List<Change<T>>(changes ?? new Change<T>[0]);

            Version = version;
        }

        /// <summary>
        /// Only ever raises Version: at 50, CorrectVersion(40) keeps 50 and CorrectVersion(60) sets
        /// 60.
        /// </summary>
        internal void CorrectVersion(long version)
        {
            if (Version < version)
            {
                Version = version;
            }
        }

        internal void Add(Change<T> change)
        {
            _changes.Add(change);
        }

        /// <summary>
        /// Lazily builds a new TU per change, copying only ChangeType and ChangeData, not the
        /// versions, and repeats the projection on each enumeration.
        /// </summary>
        internal IEnumerable<TU> GetChangesAs<TU>() where TU : Change<T>, new()
        {
            return _changes.Select(c =>
            {
                TU u = new TU();
                u.ChangeType = c.ChangeType;
                u.ChangeData = c.ChangeData;
                return u;
            });

        }
        internal IEnumerable<T> GetAsChangeData()
        {
            return _changes.Select(c => c.ChangeData);
        }

        protected IEnumerator<TU> Cast<TU>() where TU : Change<T>
        {
            return _changes.Cast<TU>().GetEnumerator();
        }


        public bool IsEmpty
        {
            get { return _changes.Count == 0; }
        }

        public Change<T> this[int index]
        {
            get { return _changes[index]; }
        }

        public int Count
        {
            get { return _changes.Count; }
        }

        public IEnumerator<Change<T>> GetEnumerator()
        {
            return _changes.GetEnumerator();
        }
    }
}
