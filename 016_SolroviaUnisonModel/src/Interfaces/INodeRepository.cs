/*
 * Node repository that combines query, add, update, mark-deleted and unit-of-work contracts, plus
 * clearing the values of a named node parameter for one node type.
 */
using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface INodeRepository : IQueryRepository<Node>, IDisposable, IUpdateRepository<Node>, IUnitOfWork, IAddRepository<Node>, IMarkDeleteRepository<Node>
    {
        void ClearValuesFromNodeParam(NodeType nodeType, string name);
    }
}
