/*
 * Repository for events that always loads each event's device type and can look up one event by
 * its number within a device type.
 */
using System.Data.Entity;
using System.Linq;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class EventRepository : QueryRepositoryBase<Event>, IEventRepository
    {
        public EventRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true) : base(dbContext, allowProxyCreation)
        {
        }

        public override IQueryable<Event> Query()
        {
            return base.Query()
                        .Include(e => e.DeviceType);
        }

        public Event GetEventForDeviceById(System.Guid deviceId, int eventId)
        {
            // Returns null when no event matches both the event number and the device type's
            // identifier.
            return Query().FirstOrDefault(e => e.EventId == eventId && e.DeviceType.DeviceTypeID == deviceId);
        }
    }
}
