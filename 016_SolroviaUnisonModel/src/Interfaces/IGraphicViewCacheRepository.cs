/*
 * Graphic view cache that can also be read by parent key. GetByParentKey takes one parent Pk, and
 * GetParentKeyMapping returns a dictionary from int keys to lists of int keys.
 */
using System.Collections.Generic;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Shared;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IGraphicViewCacheRepository : IRepositoryCache<GraphicView>, IRepositoryCache
    {
        IEnumerable<GraphicView> GetByParentKey(int parentPk);
        IDictionary<int,IList<int>> GetParentKeyMapping();
    }
}
