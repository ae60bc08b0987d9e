/*
 * Wraps an IQueryable<T> as a read-only IList and IList<T> whose items come from one ToList of the
 * query, run the first time any member reads ResultList and reused after that. Enumeration, Count,
 * both indexers, Contains, IndexOf and CopyTo all go through ResultList, so they see the same
 * snapshot until Refresh clears it and the next read runs the query again. The members that would
 * change the list throw NotSupportedException. The base NeoQuery is built from the same provider
 * and expression, so the object still works as a query.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace NeoLinq
{
    /// <summary>
    /// Registers a IQueryable as an IList, calls ToList on first collection member access.
    /// A query to IList.Count etc. will trigger ToList as well, resabling queries as needed.
    /// </summary>
    public class NeoEntityCollection<T> : NeoQuery<T>, IList, IList<T>
    {
        /// <summary>
        /// Null means not yet run or cleared by Refresh; an empty result is an empty list, not
        /// null, so it is not queried again.
        /// </summary>
        List<T> _resultList = null;

        private List<T> ResultList
        {
            get
            {
                if (_resultList == null)
                {
                    // Runs the wrapped query once; later reads reuse this list, so changes in the
                    // data source are not seen until Refresh is called.
                    _resultList = _query.ToList();
                }

                return _resultList;
            }
        }

        private IQueryable<T> _query;

        /// <summary>
        /// Creates a collection using a enumerable query.
        /// </summary>
        /// <param name="query">Query to list</param>
        public NeoEntityCollection(IQueryable<T> query) : base((NeoQueryProvider)query.Provider, query.Expression)
        {
            // Kept so ResultList can enumerate the caller's query; the base constructor casts
            // query.Provider to NeoQueryProvider, so a query with another provider type throws
            // InvalidCastException there.
            _query = query;
        }

        // this allows for the source query to be re-executed and this collection will be re-enumerated
        public void Refresh()
        {
            // Only drops the snapshot; no query runs until the next member that reads ResultList.
            _resultList = null;
        }

        /// <summary>
        /// Hides NeoQuery.GetEnumerator, so enumerating through this type reads the cached list
        /// instead of executing the expression on every pass.
        /// </summary>
        public new IEnumerator<T> GetEnumerator()
        {
            return ResultList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ResultList.GetEnumerator();
        }
        #region IList<T> Members

        /// <summary>
        /// All mutating members throw NotSupportedException, since the items only mirror the query
        /// result.
        /// </summary>
        void ICollection<T>.Add(T entity)
        {
            throw new NotSupportedException();
        }

        void ICollection<T>.Clear()
        {
            throw new NotSupportedException();
        }

        bool ICollection<T>.Contains(T entity)
        {
            return ResultList.Contains(entity);
        }

        void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            ResultList.CopyTo(array, arrayIndex);
        }

        int IList<T>.IndexOf(T entity)
        {
            return ResultList.IndexOf(entity);
        }

        void IList<T>.Insert(int index, T entity)
        {
            throw new NotSupportedException();
        }

        bool ICollection<T>.Remove(T entity)
        {
            throw new NotSupportedException();
        }

        void IList<T>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        int ICollection.Count
        {
            get { return ResultList.Count; }
        }

        int System.Collections.Generic.ICollection<T>.Count
        {
            get { return ResultList.Count; }
        }

        public T this[int index]
        {
            get
            {
                return ResultList[index];
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        bool System.Collections.Generic.ICollection<T>.IsReadOnly
        {
            // Reports read-only to match the mutating members that throw.
            get { return true; }
        }
        #endregion

        #region ICollection Members

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)ResultList).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            // The collection itself is the lock object; nothing in this class takes that lock.
            get { return this; }
        }
        #endregion

        #region IList Members
        int IList.Add(object value)
        {
            throw new System.NotSupportedException();
        }

        bool IList.Contains(object value)
        {
            return ((System.Collections.IList)ResultList).Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return ((System.Collections.IList)ResultList).IndexOf(value);
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void IList.Clear()
        {
            throw new System.NotSupportedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return true; }
        }

        object IList.this[int index]
        {
            get
            {
                return ResultList[index];
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }
        #endregion
    }
}
