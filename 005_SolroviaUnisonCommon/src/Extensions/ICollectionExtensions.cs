using System.Collections.Generic;

namespace Solrovia.Unison.Common.Extensions
{
    /// <summary>
    /// Extension methods for the <see cref="ICollection{T}"/> interface.
    /// </summary>
    public static class ICollectionExtensions
    {
        /// <summary>
        /// Adds a collection of objects to the ICollection.
        /// Uses a foreach loop to call <see cref="ICollection{T}.Add"/>
        /// </summary>
        /// <typeparam name="T">Type of object in the collections.</typeparam>
        /// <param name="target">The collection to add objects to.</param>
        /// <param name="values">An IEnumerable of objects to be added to the collection.</param>
        /// <returns></returns>
        public static void AddRange<T>(this ICollection<T> target, IEnumerable<T> values)
        {
            // Values are added in enumeration order and duplicates are passed through, so the
            // target decides whether they are kept; a HashSet ignores them.
            foreach (T value in values)
            {
                target.Add(value);
            }
        }

        /// <summary>
        /// Each value removes at most one matching item. Absent values are skipped, since Remove
        /// returns false.
        /// </summary>
        public static void RemoveRange<T>(this ICollection<T> target, IEnumerable<T> values)
        {
            foreach (var value in values)
            {
                target.Remove(value);
            }
        }
    }
}
