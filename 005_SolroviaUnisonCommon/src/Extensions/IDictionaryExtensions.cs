/*
 * Removes a batch of keys from any IDictionary by calling Remove for each key in turn.
 */
using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.Extensions
{
    /// <summary>
    /// Extension methods to manipulate collection of key-value objects.
    /// </summary>
    public static class IDictionaryExtensions
    {
        public static void RemoveRange<TKey, TValue>(this IDictionary<TKey, TValue> source, IEnumerable<TKey> keys)
        {
            // Keys missing from source are skipped, because Remove just returns false for them.
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            foreach (var key in keys)
                source.Remove(key);
        }
    }
}
