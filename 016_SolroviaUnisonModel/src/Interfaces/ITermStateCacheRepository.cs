/*
 * Term state cache with one lookup: the term states for graphic object actions of the graphic view
 * with the given Pk.
 */
using System.Collections.Generic;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface ITermStateCacheRepository : IRepositoryCache<Term_State>, IRepositoryCache
    {
        IEnumerable<Term_State> GetTermStateForGraphicObjectActions(int graphicViewPk);
    }
}
