/*
 * Read side of a repository over one EF entity set of keyed, versioned entities. Every lookup and
 * change query starts from the virtual Query(), and the filtered overloads call the virtual
 * ChangesSince overloads. A subclass that overrides those to add includes or widen the change rule
 * changes all of these members too.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    /// <summary>
    /// Read-only counterpart of FullRepositoryBase: key lookup, queries and change queries over one
    /// entity set. Subclasses override Query() to add includes; every other member goes through it.
    /// </summary>
    public abstract class QueryRepositoryBase<T> : GenericRepositoryBase, IQueryRepository<T>
        where T : class, IKey, IVersionable
    {
        private readonly IDbSet<T> _dbSet;

        protected IDbSet<T> DbSet
        {
            get { return _dbSet; }
        }

        protected QueryRepositoryBase(IUnisonDataContext dbContext, bool allowProxyCreation = true, int devicePk = 0) : base(dbContext, allowProxyCreation, devicePk)
        {
            // The set is taken once from the context given at construction, so the repository
            // stays bound to that context.
            _dbSet = dbContext.Set<T>();
        }

        public virtual T GetByKey(int pk)
        {
            // Goes through Query(), so any includes a subclass adds also load for single-key
            // lookups.
            return GetByKey(Query(), pk);
        }

        public virtual IQueryable<T> Query()
        {
            return Query(_dbSet);
        }

        public virtual IQueryable<T> Query(Expression<Func<T, bool>> @where)
        {
            return Query().Where(@where);
        }

        public virtual IQueryable<T> ChangesSince(long fromVersion)
        {
            return ChangesSince(Query(), fromVersion);
        }

        public virtual IQueryable<T> ChangesSince(long fromVersion, Expression<Func<T, bool>> @where)
        {
            // The filter is applied after the change rule, so only rows that both count as changed
            // and match it are returned.
            return ChangesSince(fromVersion).Where(@where);
        }

        public virtual IQueryable<T> ChangesSince(long fromVersion, long toVersion)
        {
            // Both bounds go to the base helper. Pairing toVersion with GetMinActiveRowVersion
            // keeps uncommitted rows out of a range.
            return ChangesSince(Query(), fromVersion, toVersion);
        }

        public virtual IQueryable<T> ChangesSince(long fromVersion, long toVersion, Expression<Func<T, bool>> @where)
        {
            return ChangesSince(fromVersion, toVersion).Where(@where);
        }
    }
}
