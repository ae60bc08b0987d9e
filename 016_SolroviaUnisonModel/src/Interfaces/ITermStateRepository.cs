/*
 * Term state query repository with the same graphic-view lookup as its cache, plus
 * UpdateExistingTermState, which takes a whole entity rather than a key.
 */
using System;
using System.Collections.Generic;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface ITermStateRepository : IQueryRepository<Term_State>, IDisposable
    {
        IEnumerable<Term_State> GetTermStateForGraphicObjectActions(int graphicViewPk);
        void UpdateExistingTermState(Term_State termState);
    }
}
