/*
 * Graphic view query repository. It adds the ChangesSinceInQuery pair, which narrows a
 * caller-built query by a from-version and an optional to-version, and two calls that return
 * GraphicViewBinData for given keys or for all views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IGraphicViewRepository : IQueryRepository<GraphicView>, IDisposable
    {
        IQueryable<GraphicView> ChangesSinceInQuery(IQueryable<GraphicView> query, long fromVersion);
        IQueryable<GraphicView> ChangesSinceInQuery(IQueryable<GraphicView> query, long fromVersion, long toVersion);
        /// <summary>
        /// Both of these return IEnumerable rather than a Task, so there is nothing to await
        /// despite the names.
        /// </summary>
        IEnumerable<GraphicViewBinData> GetXamlBytesByKeyAsync(IEnumerable<int> pks);
        IEnumerable<GraphicViewBinData> GetAllXamlBytesAsnyc();
    }
}
