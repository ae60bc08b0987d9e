/*
 * Base read contract for keyed, versioned entities: fetch one by Pk, query all or by predicate, or
 * query by version.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Shared;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IQueryRepository<T> : IDisposable
        where T : class, IKey, IVersionable
    {
        T GetByKey(int pk);

        IQueryable<T> Query();
        IQueryable<T> Query(Expression<Func<T, bool>> where);
        /// <summary>
        /// These four overloads cover every mix of optional to-version and optional predicate. Each
        /// returns IQueryable, so callers can keep composing before the query runs.
        /// </summary>
        IQueryable<T> ChangesSince(Int64 fromVersion);
        IQueryable<T> ChangesSince(Int64 fromVersion, Expression<Func<T, bool>> where);
        IQueryable<T> ChangesSince(Int64 fromVersion, Int64 toVersion);
        IQueryable<T> ChangesSince(Int64 fromVersion, Int64 toVersion, Expression<Func<T, bool>> where);

    }

}
