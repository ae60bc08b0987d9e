/*
 * Event cache with generic cache operations plus lookup of one event by device Guid and int event
 * id.
 */
using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IEventCacheRepository : IRepositoryCache<Event>, IRepositoryCache
    {
        Event GetEventForDeviceById(Guid deviceId, int eventId);
    }
}
