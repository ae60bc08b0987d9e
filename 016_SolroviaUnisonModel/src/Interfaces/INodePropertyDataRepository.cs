using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    /// <summary>
    /// Node property values: query, add, update and mark deleted.
    /// </summary>
    public interface INodePropertyDataRepository : IQueryRepository<NodePropertyData>, IDisposable, IUpdateRepository<NodePropertyData>, IUnitOfWork, IAddRepository<NodePropertyData>, IMarkDeleteRepository<NodePropertyData>
    {
    }
}
