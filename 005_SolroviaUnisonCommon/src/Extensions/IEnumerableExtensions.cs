using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.Extensions
{
    /// <summary>
    /// Extension methods to <see cref="IEnumerable{T}"/> interface
    /// </summary>
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Provides means to transform <see cref="IEnumerable{T}"/> to a <see cref="HashSet{T}"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source)
        {
            // Duplicates collapse under the default equality comparer. The set is a separate copy,
            // so later changes to source do not affect it.
            if (source == null) throw new ArgumentNullException(nameof(source));
            return new HashSet<T>(source);
        }
    }
}
