/*
 * Alarm query repository. It adds two ChangesSinceInQuery overloads, which take a caller-built
 * alarm query, a from-version and optionally a to-version, and return another queryable.
 */
using System;
using System.Linq;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IAlarmRepository : IQueryRepository<Alarm>, IDisposable
    {
        IQueryable<Alarm> ChangesSinceInQuery(IQueryable<Alarm> query, long fromVersion);

        IQueryable<Alarm> ChangesSinceInQuery(IQueryable<Alarm> query, long fromVersion, long toVersion);
    }
}
