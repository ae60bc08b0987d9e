/*
 * Switches a NeoQuery between refreshing the cache and bypassing it. A query-thread provider is
 * changed in place, while any other provider is replaced with a new provider carrying the same
 * expression, so the original query keeps its mode.
 */
using System;

// ReSharper disable CheckNamespace
namespace NeoLinq
// ReSharper restore CheckNamespace
{
    public static class QueryExtensions
    {
        public static System.Linq.IQueryable<T> Refresh<T>(this System.Linq.IQueryable<T> query)
        {
            return SetCacheMode(query, QueryCacheMode.RefreshCache);
        }

        public static System.Linq.IQueryable<T> WithoutCaching<T>(this System.Linq.IQueryable<T> query)
        {
            return SetCacheMode(query, QueryCacheMode.WithoutCache);
        }


        private static System.Linq.IQueryable<T> SetCacheMode<T>(System.Linq.IQueryable<T> query, QueryCacheMode cacheMode)
        {
            // Any IQueryable that is not a NeoQuery<T> throws InvalidOperationException.
            if (!(query is NeoQuery<T>))
                throw new System.InvalidOperationException("query must be a NeoQuery");

            NeoQuery<T> q = (NeoQuery<T>)query;
            if (q.Provider.CacheMode == cacheMode)
                return query;

            if (q.Provider is NeoQueryThreadProvider)
                q.Provider.CacheMode = cacheMode;
            else
                query = new NeoQuery<T>(new NeoQueryProvider(q.Provider.Context, cacheMode), q.GetExpression());

            return query;
        }

    }
}
