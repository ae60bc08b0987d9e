using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    /// <summary>
    /// Graphic view property values: query, add, update and mark deleted.
    /// </summary>
    public interface IGraphicViewPropertyDataRepository : IQueryRepository<GraphicViewPropertyData>, IDisposable, IUpdateRepository<GraphicViewPropertyData>, IUnitOfWork, IAddRepository<GraphicViewPropertyData>, IMarkDeleteRepository<GraphicViewPropertyData>
    {
    }
}
