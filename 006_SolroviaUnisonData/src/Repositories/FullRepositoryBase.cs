/*
 * Generic base for repositories that can query, add, update and mark entities deleted. It binds
 * the GenericRepositoryBase helpers to the set of T taken from the context. GetByKey and the
 * ChangesSince overloads start from the virtual Query(), so a subclass that adds includes in
 * Query() gets them there too. The predicate overloads filter after the version test.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public abstract class FullRepositoryBase<T> : GenericRepositoryBase, IQueryRepository<T>, IAddRepository<T>, IUnitOfWork, IUpdateRepository<T>, IMarkDeleteRepository<T>
        where T : class, IKey, IVersionable, IMarkDeleted
    {
        private readonly IDbSet<T> _dbSet;

        protected IDbSet<T> DbSet
        {
            get { return _dbSet; }
        }

        protected FullRepositoryBase(IUnisonDataContext dbContext, bool allowProxyCreation = true, int devicePk = 0) : base(dbContext, allowProxyCreation, devicePk)
        {
            // The set is fetched once at construction and reused for every call.
            _dbSet = dbContext.Set<T>();
        }

        #region IQueryRepository

        public virtual T GetByKey(int pk)
        {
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
            // Calls the GenericRepositoryBase helper rather than the virtual ChangesSince(long),
            // so a subclass override of that method does not apply here; the same holds for the
            // range overload below.
            return ChangesSince(Query(), fromVersion).Where(@where);
        }

        public virtual IQueryable<T> ChangesSince(long fromVersion, long toVersion)
        {
            return ChangesSince(Query(), fromVersion, toVersion);
        }

        public virtual IQueryable<T> ChangesSince(long fromVersion, long toVersion, Expression<Func<T, bool>> @where)
        {
            return ChangesSince(Query(), fromVersion, toVersion).Where(@where);
        }

        #endregion

        #region IAddRepository

        public virtual T Add(T entity)
        {
            return Add(_dbSet, entity);
        }

        public virtual IEnumerable<T> AddRange(IEnumerable<T> entities)
        {
            return AddRange(_dbSet, entities);
        }

        #endregion

        #region IUpdateRepository

        public virtual void Update(T entity)
        {
            Update(_dbSet, entity);
        }

        #endregion

        #region IMarkDeleteRepository

        public virtual void MarkAsDeleted(T entity)
        {
            MarkAsDeleted(_dbSet, entity);
        }

        public virtual void MarkAsDeleted(Expression<Func<T, bool>> @where)
        {
            // Marks each entity matched by the predicate one at a time, going through Query() and
            // so including its eager loads.
            foreach (var entity in Query(@where))
            {
                MarkAsDeleted(_dbSet, entity);
            }
        }

        public void MarkAsDeletedByKey(int id)
        {
            MarkAsDeletedByKey(_dbSet, id);
        }

        #endregion
    }
}
