using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Solrovia.Unison.Common
{
    /// <summary>
    /// A dictionary guarded by one lock, with secondary indexes over a value property. An index is
    /// named by its selector's property, so ValuesForIndex(i => i.UserPk, ..) finds the index made
    /// by AddIndex(i => i.UserPk).
    /// </summary>
    internal class SynchronizedIndexedDictionary<TKey, TValue>
    {
        private readonly object _lock = new object();
        private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();
        private readonly Dictionary<string, Index> _indexes = new Dictionary<string, Index>();

        private class Index
        {
            public Func<TValue, object> Selector;
            public readonly Dictionary<object, HashSet<TKey>> Keys = new Dictionary<object, HashSet<TKey>>();

            public void Add(TKey key, TValue value)
            {
                var indexValue = Selector(value);
                if (!Keys.TryGetValue(indexValue, out var keys))
                {
                    Keys.Add(indexValue, keys = new HashSet<TKey>());
                }

                keys.Add(key);
            }

            public void Remove(TKey key, TValue value)
            {
                var indexValue = Selector(value);
                if (Keys.TryGetValue(indexValue, out var keys) && keys.Remove(key) && keys.Count == 0)
                {
                    Keys.Remove(indexValue);
                }
            }
        }

        private static string IndexName<TIndex>(Expression<Func<TValue, TIndex>> selector)
        {
            return selector.Body is MemberExpression member ? member.Member.Name : selector.Body.ToString();
        }

        public SynchronizedIndexedDictionary<TKey, TValue> AddIndex<TIndex>(Expression<Func<TValue, TIndex>> selector)
        {
            var compiled = selector.Compile();
            var index = new Index { Selector = v => compiled(v) };
            lock (_lock)
            {
                foreach (var item in _items)
                {
                    index.Add(item.Key, item.Value);
                }

                _indexes[IndexName(selector)] = index;
            }

            return this;
        }

        /// <summary>
        /// A snapshot of the values at the time of the call.
        /// </summary>
        public ICollection<TValue> Values
        {
            get
            {
                lock (_lock)
                {
                    return _items.Values.ToList();
                }
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (_lock)
            {
                return _items.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// Adds addValue when the key is new, otherwise stores what updateValueFactory returns for
        /// the current value; returns the value stored.
        /// </summary>
        public TValue AddOrUpdate(TKey key, TValue addValue, Func<TKey, TValue, TValue> updateValueFactory)
        {
            lock (_lock)
            {
                var value = addValue;
                if (_items.TryGetValue(key, out var current))
                {
                    value = updateValueFactory(key, current);
                    foreach (var index in _indexes.Values)
                    {
                        index.Remove(key, current);
                    }
                }

                _items[key] = value;
                foreach (var index in _indexes.Values)
                {
                    index.Add(key, value);
                }

                return value;
            }
        }

        /// <summary>
        /// The values whose indexed property equals indexValue; the index must have been added.
        /// </summary>
        public IEnumerable<TValue> ValuesForIndex<TIndex>(Expression<Func<TValue, TIndex>> selector, TIndex indexValue)
        {
            lock (_lock)
            {
                var index = _indexes[IndexName(selector)];
                return index.Keys.TryGetValue(indexValue, out var keys)
                    ? keys.Select(k => _items[k]).ToList()
                    : new List<TValue>();
            }
        }
    }
}
