/*
 * Storage contract behind a typed cache, for entities found by int Pk and carrying a version.
 * Entities are read by one key, by many keys or by version range. UpdateCache receives the calling
 * IRepositoryCache together with the changed entities.
 */
using System.Collections.Generic;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface ICachePersistance <TEntity> 
        where TEntity : class, IKey, IVersionable
    {
        TEntity GetFromCacheByKey(int pk);
        IList<TEntity> GetFromCache(IEnumerable<int> pks);
        /// <summary>
        /// The defaults 0 and long.MaxValue mean a call with no arguments asks for the whole
        /// version span, starting at 0.
        /// </summary>
        IList<int> GetKeysFromCache(long fromVersion = 0, long toVersion = long.MaxValue);
        IList<TEntity> GetFromCache(long fromVersion = 0, long toVersion = long.MaxValue);
        
        long GetMaxCompositeVersion();
        void UpdateCache(IRepositoryCache<TEntity> caller, IEnumerable<TEntity> changes);
        void ClearCache();

    }
}
