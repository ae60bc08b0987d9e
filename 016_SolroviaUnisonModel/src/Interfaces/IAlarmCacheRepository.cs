/*
 * Cache contract for alarms that adds a lookup of alarms by a set of node keys.
 */
using System.Collections.Generic;

using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IAlarmCacheRepository : IRepositoryCache<Alarm>
    {
        IEnumerable<Alarm> GetByNodePks(IEnumerable<int> nodePks);
    }
}
