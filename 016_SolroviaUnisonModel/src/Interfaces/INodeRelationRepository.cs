/*
 * Node relation query repository with the same owner-node lookup as its cache. It adds the
 * ChangesSinceInQuery pair, which takes a caller-built query, a from-version and optionally a
 * to-version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface INodeRelationRepository : IQueryRepository<NodeRelation>, IDisposable
    {
        IEnumerable<NodeRelation> GetAllForOwnerNode(int ownerNodeFk);
        IQueryable<NodeRelation> ChangesSinceInQuery(IQueryable<NodeRelation> query, long fromVersion);
        IQueryable<NodeRelation> ChangesSinceInQuery(IQueryable<NodeRelation> query, long fromVersion, long toVersion);
    }
}
