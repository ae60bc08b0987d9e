/*
 * Returns the typed cache for any entity type that is a class, has an int Pk and is versionable.
 */
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IRepositoryCacheFactory
    {
        IRepositoryCache<T> GetRepositoryCache<T>() where T : class, IKey, IVersionable;
    }
}
