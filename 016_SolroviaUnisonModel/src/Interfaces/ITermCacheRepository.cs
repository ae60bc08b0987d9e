/*
 * Term cache that locks a term for a subscriber and fetches one term by node and event together
 * with a subscriber or a nullable expression Pk. It also returns the terms for many node Pks.
 */
using System.Collections.Generic;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface ITermCacheRepository : IRepositoryCache<Term>, IRepositoryCache
    {
        void LockTerm(int pk, int subscriberPk);
        Term FetchTerm(int nodePk, int eventPk, int subscriberPk);
        Term FetchTermByNodeEventExpressionPk(int nodePk, int eventPk, int? expressionPk);
        IEnumerable<Term> GetByNodePks(IEnumerable<int> nodePks);
    }
}
