/*
 * Non-generic view of a cache, so callers can read all keys, deleted keys, a long size and an int
 * count without knowing the entity type.
 */
using System.Collections.Generic;
using System.Dynamic;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Shared;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IRepositoryCache
    {
        IEnumerable<int> GetAllPks();
        IEnumerable<int> GetDeletedPks();
        long GetSize();
        int GetCount();
    }
}
