/*
 * Node relation cache with one extra lookup: every relation whose owner node key equals the given
 * int.
 */
using System.Collections.Generic;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface INodeRelationCacheRepository : IRepositoryCache<NodeRelation>, IRepositoryCache
    {
        IEnumerable<NodeRelation> GetAllForOwnerNode(int ownerNodeFk);
    }
}
