/*
 * Subscriber repository with full read, add, update, mark-deleted and unit-of-work operations. It
 * also has a lock call that carries a version, and the ChangesSinceInQuery pair over a
 * caller-built query.
 */
using System;
using System.Linq;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface ISubscriberRepository : IQueryRepository<Subscriber>, IDisposable, IAddRepository<Subscriber>,
        IUnitOfWork, IUpdateRepository<Subscriber>, IMarkDeleteRepository<Subscriber>
    {
        /// <summary>
        /// Takes a subscriber Pk and a long version and reports the outcome as a bool.
        /// </summary>
        bool SetSubscriberLock(int subscriberPk, long version);

        IQueryable<Subscriber> ChangesSinceInQuery(IQueryable<Subscriber> query, long fromVersion);
        IQueryable<Subscriber> ChangesSinceInQuery(IQueryable<Subscriber> query, long fromVersion, long toVersion);
    }
}
