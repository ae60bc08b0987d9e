/*
 * Typed cache contract for keyed, versioned entities. It reads by one or many keys, reads the
 * whole set or a version range, checks deletions, runs change subscriptions and preloads. It
 * extends the non-generic IRepositoryCache, so any typed cache can also be handled without knowing
 * T.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IRepositoryCache<T> : IRepositoryCache where T : class, IKey, IVersionable
    {
        T GetByKey(int pk);
        T GetByKeyFromDb(int pk);
        IEnumerable<T> GetByKeys(IEnumerable<int> pks);
        IEnumerable<T> GetAll();
        IEnumerable<int> RetrieveDeletedPks(IEnumerable<int> pks);
        IEnumerable<T> ChangesSinceInCache(long fromVersion);
        IEnumerable<T> ChangesSinceInCache(long fromVersion, long toVersion);
        /// <summary>
        /// The callback gets the cache, two ITableVersionInfo values, the changed entities and two
        /// int key sequences, and returns bool. Keep the returned Guid, because UnSubscribe needs
        /// it.
        /// </summary>
        Guid Subscribe(Func<IRepositoryCache<T>, ITableVersionInfo, ITableVersionInfo, IEnumerable<T>, IEnumerable<int>, IEnumerable<int>, bool> callback);
        bool UnSubscribe(Guid subscriptionGuid);

        bool IsCachePreloaded { get; }
        /// <summary>
        /// Sync and async preload both take a clear flag and yield bool; IsCachePreloaded exposes
        /// the resulting state.
        /// </summary>
        bool PreloadCache(bool clear);

        Task<bool> PreloadCacheAsync(bool clear);

        /// <summary>
        /// Derives a long version from one entity, the same type that GetMaxCompositeVersion
        /// returns.
        /// </summary>
        long CalculateCompositeVersion(T entity);

        long GetMaxCompositeVersion();
    }
}
