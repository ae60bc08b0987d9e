/*
 * Abstract base for Entity Framework repositories that wraps an IUnisonDataContext and gives
 * subclasses helpers to look up rows by key, fetch rows changed within a version window, and add,
 * update, attach, detach or soft-delete entities. The helpers stage changes in the shared context,
 * and SaveChanges writes them. The repository disposes the context it was given, so the context
 * should not be shared with another owner.
 */
using Solrovia.Unison.Model;
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

#pragma warning disable 1591

namespace Solrovia.Unison.Data.Repositories
{
    public abstract class GenericRepositoryBase : IDisposable
    {
        protected IUnisonDataContext UnisonDataContext { get; private set; }

        protected int DevicePk { get; private set; }

        protected GenericRepositoryBase(IUnisonDataContext dbContext, bool allowProxyCreation = true, int devicePk = 0)
        {
            UnisonDataContext = dbContext;
            DevicePk = devicePk;
            // Proxy creation is set only when the context is a concrete DbContext; other
            // IUnisonDataContext implementations are left as they are.
            if (UnisonDataContext is DbContext)
            {
                ((DbContext)UnisonDataContext).Configuration.ProxyCreationEnabled = allowProxyCreation;
            }
        }

        #region Helper methods


        protected T GetByKey<T>(IQueryable<T> query, int pk) where T : class, IKey
        {
            return query.FirstOrDefault(e => e.Pk == pk);
        }

        protected IQueryable<T> Query<T>(IDbSet<T> dbSet) where T : class
        {
            return dbSet;
        }

        protected IQueryable<T> ChangesSince<T>(IQueryable<T> query, long fromVersion) where T : class, IVersionable, IKey
        {
            // First collects the Pk of each row newer than fromVersion, then returns every row
            // with one of those Pks. If Pk 7 has rows at versions 3 and 9 and fromVersion is 5,
            // both rows come back.
            var pks = query.Where(e => e.Version > fromVersion).Select(e => e.Pk).Distinct();
            return query.Where(e => pks.Contains(e.Pk));
        }

        protected IQueryable<T> ChangesSince<T>(IQueryable<T> query, long fromVersion, long toVersion) where T : class, IVersionable, IKey
        {
            // The window excludes fromVersion and includes toVersion: from 5 to 9 matches versions
            // 6 through 9.
            var pks = query.Where(e => e.Version > fromVersion && e.Version <= toVersion).Select(e => e.Pk).Distinct();
            return query.Where(e => pks.Contains(e.Pk));
        }

        protected T Add<T>(IDbSet<T> dbSet, T instance) where T : class
        {
            // Only a detached instance may be added; an entity the context already tracks, in any
            // state, throws.
            if (UnisonDataContext.Entry(instance).State != EntityState.Detached)
                throw new InvalidOperationException();

            return dbSet.Add(instance);
        }

        protected IEnumerable<T> AddRange<T>(IDbSet<T> dbSet, IEnumerable<T> instances) where T : class
        {
            // dbSet must be a concrete DbSet<T>, because AddRange is reached through this cast.
            return (dbSet as DbSet<T>).AddRange(instances);
        }

        protected void Update<T>(IDbSet<T> dbSet, T entity) where T : class
        {
            // A detached entity is attached and marked Modified, so all of its properties are
            // written on save. A tracked entity keeps its current state.
            if (UnisonDataContext.Entry(entity).State == EntityState.Detached)
            {
                dbSet.Attach(entity);
                UnisonDataContext.Entry(entity).State = EntityState.Modified;
            }
            UnisonDataContext.Entry(entity).CurrentValues.SetValues(entity);
        }

        protected void MarkAsDeleted<T>(IDbSet<T> dbSet, T entity) where T : class, IMarkDeleted
        {
            // Attaching first lets the context track the IsDeleted change, so the row is flagged
            // rather than removed.
            Attach(dbSet, entity);
            entity.IsDeleted = true;
        }

        protected void MarkAsDeletedByKey<T>(IDbSet<T> dbSet, int key) where T : class, IKey, IMarkDeleted
        {
            var entity = dbSet.Find(key);
            MarkAsDeleted(dbSet, entity);
        }

        protected virtual void Attach<T>(IDbSet<T> dbSet, T entity) where T : class
        {
            if (UnisonDataContext.GetEntityState(entity) == EntityState.Detached)
            {
                dbSet.Attach(entity);
            }
        }

        protected virtual void Detach<TEntity>(TEntity entity) where TEntity : class
        {
            if (UnisonDataContext.Entry(entity).State != EntityState.Detached)
            {
                UnisonDataContext.Entry(entity).State = EntityState.Detached;
            }
        }

        public int ExecuteSqlCommand(string sql, params object[] parameters)
        {
            return UnisonDataContext.ExecuteSqlCommand(sql, parameters);
        }


        #endregion

        public int SaveChanges()
        {
            return UnisonDataContext.SaveChanges();
        }

        #region IDisposable members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // On the finalizer path nothing happens. Nulling the context makes repeated Dispose
            // calls do nothing.
            if (!disposing)
                return;
            if (UnisonDataContext == null)
                return;
            UnisonDataContext.Dispose();
            UnisonDataContext = null;
        }

        #endregion
    }
}
