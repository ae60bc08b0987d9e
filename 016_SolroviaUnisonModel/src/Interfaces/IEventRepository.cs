/*
 * Disposable event query repository with the same device-and-id lookup as the event cache.
 */
using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IEventRepository : IQueryRepository<Event>, IDisposable
    {
        Event GetEventForDeviceById(Guid deviceId, int eventId);
    }
}
