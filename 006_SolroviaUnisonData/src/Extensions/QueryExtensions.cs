/*
 * Keeps only items whose IsDeleted is false, for queries and for in-memory sequences.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Extensions
{
    public static class QueryExtensions
    {
        /// <summary>
        /// This overload keeps the filter in the expression tree, so the query provider applies it;
        /// the IEnumerable overload filters in memory.
        /// </summary>
        public static IQueryable<T> NotDeleted<T>(this IQueryable<T> pThis) where T : class, IMarkDeleted
        {
            return pThis.Where(o => !o.IsDeleted);
        }
        
        public static IEnumerable<T> NotDeleted<T>(this IEnumerable<T> pThis) where T : class, IMarkDeleted
        {
            return pThis.Where(o => !o.IsDeleted);
        }
    }
}
