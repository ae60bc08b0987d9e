using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    /// <summary>
    /// Node types, read only.
    /// </summary>
    public interface INodeTypeRepository : IQueryRepository<NodeType>, IDisposable
    {
    }
}
