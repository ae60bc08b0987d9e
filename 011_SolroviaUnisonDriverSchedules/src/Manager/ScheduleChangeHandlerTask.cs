/*
 * Finds which schedules changed between two versions for the driver's nodes and reports them as a
 * ScheduleChangeSet to the generic change-handling base task. A full synchronize (starting from
 * version 0) and an incremental update both go through LoadScheduleChangeSet, then take the set's
 * Version as the new version. The data context only shows which nodes' time-table segments
 * changed. ScheduleManager supplies the versions and each node's resolved schedule, including the
 * shared AlwaysSchedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Schedules.Manager
{
    internal class ScheduleChangeHandlerTask<TNodeType> : BaseChangeHandlerTask<TNodeType, Schedule>
    {
        /// <summary>
        /// Static fields are separate for each closed generic type, so each node type gets its own
        /// log channel name.
        /// </summary>
        private static readonly string _loggerChannelName = "Driver.Schedules ScheduleChangeHandlerTask<" + typeof(TNodeType).Name + ">";
        private readonly ScheduleManager _manager;
        private readonly IUnisonDataContextFactory _contextFactory;
        private readonly Guid _reservedDeviceTypeId;
        private readonly Guid _deviceTypeId;

        internal ScheduleChangeHandlerTask(IUnisonDataContextFactory dataContextFactory,
            ScheduleManager manager,
            IVersion version,
            INodeContextProvider contextAllocator,
            ILifetimeScope container,
            IDriverLogger logger,
            IDriverLevelCodeHandler handler,
            IDriverContextInfo driverContext) : base(version, logger.GetChannel(_loggerChannelName), handler, container, contextAllocator)
        {
            _contextFactory = dataContextFactory;
            _manager = manager;
            // Segments count if their node belongs to this driver's device type or to the reserved
            // driver schema's type.
            _reservedDeviceTypeId = ReservedDriver.DriverSchema.Id;
            _deviceTypeId = driverContext.DriverTypeId;
        }

        protected override long ManagerVersion => _manager.ManagerVersion;

        protected override long DomainVersion => _manager.ScheduleVersion;

        protected override bool ProcessChanges(INodeContext nc, ref long newVersion)
        {
            return ProcessAndCacheChanges<IScheduleChangeHandler<TNodeType>, ScheduleChangeSet>(nc, ref newVersion);
        }
        protected override IEnumerable<Schedule> GetSynchronizeList(ref long newVersion)
        {
            // Version 0 as the lower bound makes every segment up to newVersion count, so the full
            // list is built from an "all changes" set.
            var scheduleChanges = LoadScheduleChangeSet(0, newVersion);
            newVersion = scheduleChanges.Version;
            return scheduleChanges.Select(s => s.Schedule);
        }

        protected override ChangeSet<Schedule> GetChanges(long fromVersion, ref long newVersion)
        {
            var scheduleChanges = LoadScheduleChangeSet(fromVersion, newVersion);
            newVersion = scheduleChanges.Version;
            return scheduleChanges;
        }

        private ScheduleChangeSet LoadScheduleChangeSet(long fromVersion, long domainVersion)
        {
            var ss = new ScheduleChangeSet();

            using (var uow = _contextFactory.NewContext())
            {
                var activeSchedules = new Dictionary<int, long>();
                // A segment is picked if its own version or its node's version lies in
                // (fromVersion, domainVersion]. For example, with 10 and 20, a segment at 5 on a
                // node at 14 is included.
                var segments = (from s in uow.TimeTableSegments
                                where ((s.Version > fromVersion && s.Version <= domainVersion)
                                       || (s.Node.Version > fromVersion && s.Node.Version <= domainVersion)) &&
                                      (s.Node.NodeType.DeviceType.DeviceTypeID == _deviceTypeId ||
                                       s.Node.NodeType.DeviceType.DeviceTypeID == _reservedDeviceTypeId)
                                select new
                                {
                                    NodePk = s.Node_fk,
                                    s.Version,
                                    NodeVersion = s.Node.Version
                                }).ToList();

                foreach (var segment in segments)
                {
                    // The node's change version is the newest of all its segment and node
                    // versions. For example, segment 12 on node 15 gives 15, and a later segment
                    // at 18 raises it to 18.
                    var change = Math.Max(segment.NodeVersion, segment.Version);

                    if (!activeSchedules.ContainsKey(segment.NodePk))
                        activeSchedules.Add(segment.NodePk, change);
                    else
                        activeSchedules[segment.NodePk] = Math.Max(activeSchedules[segment.NodePk], change);
                }

                foreach (var tts in activeSchedules)
                {
                    // Each changed node is reported at most once, and the lookup uses its highest
                    // change version.
                    var scheduleInfo = _manager.GetScheduleInfo(tts.Key, tts.Value);
                    if (scheduleInfo != null && scheduleInfo.Schedule != null)
                    {
                        // A deleted schedule is reported as Deleted. Otherwise it is Added if it
                        // was created after fromVersion and Updated if not. With fromVersion 10, a
                        // CreateVersion of 12 gives Added and 8 gives Updated.
                        var ct = scheduleInfo.IsDeleted ? ChangeType.Deleted : (scheduleInfo.CreateVersion > fromVersion ? ChangeType.Added : ChangeType.Updated);
                        ss.Add(new ScheduleChange { ChangeType = ct, ChangeData = scheduleInfo.Schedule });
                    }
                }

                if (fromVersion == 0)
                    ss.Add(new ScheduleChange { ChangeType = ChangeType.Added, ChangeData = _manager.AlwaysSchedule }); // We always need an AlwaysSchedule when starting.
                else
                {
                    // On incremental runs, AlwaysSchedule is reported as Updated if any day type
                    // was created and kept, or deleted, after fromVersion.
                    if (uow.DayTypes.Any(d => (!d.IsDeleted && d.CreateVersion > fromVersion) || (d.IsDeleted && d.Version > fromVersion)))
                        ss.Add(new ScheduleChange { ChangeType = ChangeType.Updated, ChangeData = _manager.AlwaysSchedule });
                }
            }

            // The data context has been disposed by this point, and the callers read the set's
            // Version after this call.
            ss.CorrectVersion(domainVersion);
            return ss;
        }
    }
}
