/*
 * Lists the primary keys that count as schedules: the distinct node keys referenced by timetable
 * segments, plus the key of the always schedule. The always key is looked up once and then cached
 * in a static field, using double-checked locking, so later calls skip that query. If the lookup
 * throws, -1 is returned and nothing is cached, so the next call tries again.
 */
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.IdResolvers.Configurator
{
    internal static class SchedulePkLocator
    {
        private static int? _alwaysScheduleKey = null;
        private static object _alwaysScheduleKeyLock = new object();

        public static List<int> GetKeys(IUnisonDataContextFactory dataContext)
        {
            List<int> keys;
            using (var dc = dataContext.NewContext())
            {
                // Distinct means a schedule with many segments appears only once in the list.
                keys = dc.TimeTableSegments.Select(tts => tts.Node_fk).Distinct().ToList();
            }
            // The always key is appended without a check, so the list can hold -1 after a failed
            // lookup. It can also hold the key twice if that schedule also has segments.
            keys.Add(GetAlwaysSchedule(dataContext));
            return keys;
        }

        private static int GetAlwaysSchedule(IUnisonDataContextFactory ctxFactory)
        {
            // This fast path skips the lock once the key is cached. The check inside the lock is
            // repeated because another thread may have set the key while this one was waiting.
            if (_alwaysScheduleKey != null)
            {
                return _alwaysScheduleKey.Value;
            }

            lock (_alwaysScheduleKeyLock)
            {
                if (_alwaysScheduleKey != null)
                {
                    return _alwaysScheduleKey.Value;
                }

                try
                {

                    using (var cxt = ctxFactory.NewContext())
                    {
                        // Takes the first schedule type id from the reserved driver schema's
                        // schedule repository.
                        var accessScheduleId = ReservedDriver.DriverSchema.ScheduleRepository.GetSchedules().Select(s => s.ScheduleTypeId).First();
                        // Finds the node type that belongs to the reserved driver's device type
                        // and has that schedule type id.
                        var accessScheduleType = cxt.NodeTypes.First(nt => nt.DeviceType.DeviceTypeID == ReservedDriver.DriverSchema.Id && nt.NodeTypeId == accessScheduleId);

                        // Picks the lowest primary key among the non-deleted nodes of that type.
                        // First throws when there are none, and that case ends in the catch below.
                        _alwaysScheduleKey = cxt.Nodes
                            .Where(n => n.NodeTypeFk == accessScheduleType.Pk && !n.IsDeleted)
                            .OrderBy(n => n.Pk)
                            .Select(n => n.Pk)
                            .First();
                    }
                }
                catch
                {
                    // Returned from inside the lock without caching, so the failure does not
                    // stick.
                    return -1;
                }

                return _alwaysScheduleKey.Value;
            }
        }
    }
}
