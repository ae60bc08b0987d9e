/*
 * Repository for alarms that eagerly loads each alarm's term with its node and node property data,
 * its alarm queue with its node, and its alarm type. An alarm counts as changed when its own
 * version or the version of any of those related rows is newer. A change to one related row
 * therefore returns every alarm that references it. The ChangesSince overrides apply this test to
 * Query(), and the public ChangesSinceInQuery overloads let a caller apply it to a query of its
 * own.
 */
using System.Data.Entity;
using System.Linq;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class AlarmRepository : QueryRepositoryBase<Alarm>, IAlarmRepository
    {
        public AlarmRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true, int devicePk = 0) : base(dbContext, allowProxyCreation, devicePk)
        {
        }

        public override IQueryable<Alarm> ChangesSince(long fromVersion)
        {
            return ChangesSinceInQuery(Query(), fromVersion);
        }

        public override IQueryable<Alarm> ChangesSince(long fromVersion, long toVersion)
        {
            return ChangesSinceInQuery(Query(), fromVersion, toVersion);
        }

        public override IQueryable<Alarm> Query()
        {
            // These includes match the relations that the change test inspects.
            var query = base.Query()
                            .Include(alarm => alarm.Term)
                            .Include(alarm => alarm.Term.Node)
                            .Include(alarm => alarm.Term.Node.NodePropertyDatas)
                            .Include(alarm => alarm.AlarmQueue)
                            .Include(alarm => alarm.AlarmQueue.Node)
                            .Include(alarm => alarm.AlarmType);

            return query;
        }

        public IQueryable<Alarm> ChangesSinceInQuery(IQueryable<Alarm> query, long fromVersion)
        {
            // Each optional relation is checked for null, so an alarm without a term or queue is
            // tested only on the parts it has; property data count when any single row is newer.
            return query.Where(alarm => alarm.Version > fromVersion ||
                                        alarm.Term != null && alarm.Term.Version > fromVersion ||
                                        alarm.Term != null && alarm.Term.Node != null && alarm.Term.Node.Version > fromVersion ||
                                        alarm.Term != null && alarm.Term.Node != null && alarm.Term.Node.NodePropertyDatas.Any(p => p.Version > fromVersion) ||
                                        alarm.AlarmQueue != null && alarm.AlarmQueue.Version > fromVersion ||
                                        alarm.AlarmQueue != null && alarm.AlarmQueue.Node != null && alarm.AlarmQueue.Node.Version > fromVersion ||
                                        alarm.AlarmType != null && alarm.AlarmType.Version > fromVersion);
        }

        public IQueryable<Alarm> ChangesSinceInQuery(IQueryable<Alarm> query, long fromVersion, long toVersion)
        {

            // Each clause uses the range (fromVersion, toVersion]; with 5 and 9, a queue at
            // version 9 matches, while an alarm's own version 5 does not count.
            return query.Where(alarm => (alarm.Version > fromVersion && alarm.Version <= toVersion) ||
                                        (alarm.Term != null && alarm.Term.Version > fromVersion && alarm.Term.Version <= toVersion) ||
                                        (alarm.Term != null && alarm.Term.Node != null && alarm.Term.Node.Version > fromVersion && alarm.Term.Node.Version <= toVersion) ||
                                        (alarm.Term != null && alarm.Term.Node != null && alarm.Term.Node.NodePropertyDatas.Any(p => p.Version > fromVersion && p.Version <= toVersion)) ||
                                        (alarm.AlarmQueue != null && alarm.AlarmQueue.Version > fromVersion && alarm.AlarmQueue.Version <= toVersion) ||
                                        (alarm.AlarmQueue != null && alarm.AlarmQueue.Node != null && alarm.AlarmQueue.Node.Version > fromVersion && alarm.AlarmQueue.Node.Version <= toVersion) ||
                                        (alarm.AlarmType != null && alarm.AlarmType.Version > fromVersion && alarm.AlarmType.Version <= toVersion));
        }
    }
}
