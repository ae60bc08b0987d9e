/*
 * Term query repository with the same lock and fetch calls as the term cache. It adds
 * UnlinkAlarmTypeForAllEvent for one node Pk and has no batch node lookup.
 */
using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface ITermRepository : IQueryRepository<Term>, IDisposable
    {
        void LockTerm(int pk, int subscriberPk);
        Term FetchTerm(int nodePk, int eventPk, int subscriberPk);
        Term FetchTermByNodeEventExpressionPk(int nodePk, int eventPk, int? expressionPk);
        void UnlinkAlarmTypeForAllEvent(int nodePk);
    }
}
