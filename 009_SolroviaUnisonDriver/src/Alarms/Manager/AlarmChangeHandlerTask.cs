/*
 * Reads alarms from the database for one node type and feeds them to that type's alarm change
 * handler. GetSynchronizeList loads every alarm for a full pass, while GetChanges loads only rows
 * whose version lies in a window; both report the highest version read through newVersion.
 * ManagerVersion and DomainVersion are read live from the shared AlarmManager, which refreshes
 * them from table versions. BuildInfo turns each alarm entity into an AlarmInfo and is reused by
 * the manager's direct queries.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Autofac;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Data;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.TaskManager;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Alarms.Manager
{
    internal class AlarmChangeHandlerTask<TNodeType> : BaseChangeHandlerTask<TNodeType, AlarmInfo>
    {
        private readonly IUnisonDataContextFactory _contextFactory;
        private readonly AlarmManager _manager;
        
        /// <summary>
        /// Fixed per closed generic type; for a node type named Pump the channel is
        /// "Driver.AlarmsAlarmChangeHandlerTask&lt;Pump&gt;".
        /// </summary>
        private static readonly string _loggerChannelName = "Driver." + nameof(Alarms) + nameof(AlarmChangeHandlerTask<TNodeType>) + $"<{typeof(TNodeType).Name}>";

        internal AlarmChangeHandlerTask(
            IUnisonDataContextFactory dataContextFactory, 
			AlarmManager manager, 
			IVersion version, 
			INodeContextProvider contextAllocator, 
			ILifetimeScope container, 
			IDriverLogger logger,
			IDriverLevelCodeHandler handler)
			:base(version, logger.GetChannel(_loggerChannelName), handler, container, contextAllocator)
        {
            _contextFactory = dataContextFactory;
            _manager = manager;
        }

        protected override long ManagerVersion => _manager.ManagerVersion;

        protected override long DomainVersion => _manager.AlarmVersion;

        protected override bool ProcessChanges(INodeContext nc, ref long newVersion)
        {
			return ProcessChanges<IAlarmChangeHandler<TNodeType>, AlarmChangeSet>(nc, ref newVersion);
		}

        protected override IEnumerable<AlarmInfo> GetSynchronizeList(ref long newVersion)
        {
            List<Alarm> alarms;
            // BuildInfo runs after this transaction is disposed, so the alarm type, event and node
            // it reads are loaded eagerly here.
            using (var tran = UnisonDataTransaction.SnapshotFor(_contextFactory.NewContext()))
            {
                alarms = tran.Context.Alarms
					.Include(a => a.AlarmType)
					.Include(a => a.Term.Event)
					.Include(a => a.Term.Node)
					.ToList();
			}

            // Taken over all rows, deleted ones included, before they are filtered out below; an
            // empty table gives 0.
            newVersion = MaxVersion(alarms);

            return alarms.Where(p => !p.IsDeleted).Select(BuildInfo).ToList();
		}

		protected override ChangeSet<AlarmInfo> GetChanges(long fromVersion, ref long newVersion)
        {
            using (var tran = UnisonDataTransaction.SnapshotFor(_contextFactory.NewContext()))
            {
                var context = tran.Context;
                // A lambda cannot capture a ref parameter, so the upper bound is copied into a
                // local for the query.
                var safeMaxVersion = newVersion;

                var changeAlarms = context.Alarms
                    .Where(a => a.Version > fromVersion && a.Version <= safeMaxVersion)
                    .ToList();

                // Becomes the highest version actually read, not the bound: with fromVersion 10,
                // bound 15 and rows at 12 and 14, newVersion is 14.
                newVersion = MaxVersion(changeAlarms);

                return new AlarmChangeSet(BuildChangeSet(fromVersion, newVersion, changeAlarms), newVersion);
			}
		}

        internal static AlarmInfo BuildInfo(Alarm p) => new AlarmInfo
        {
            Pk = p.Pk,
            IsDeleted = p.IsDeleted,
            Priority = p.Priority,
            TestMode = p.TestMode,
            EventValue = p.EventValue,
            EventText = p.EventText,
            SourceDate = p.SourceDate,
            Cookie = p.Cookie,
            ActivatedDate = p.ActivatedDate,
            DeactivatedDate = p.DeactivatedDate,
            AckDate = p.AckDate,
            AckOperatorName = p.AckOperatorName,
            ResetDate = p.ResetDate,
            ResetOperatorName = p.ResetOperatorName,
            CloseDate = p.CloseDate,
            CloseOperatorName = p.CloseOperatorName,
            UserState = p.UserState,
            Active = p.Active,
            RecycleCount = p.RecycleCount,
            AlarmTypeName = p.AlarmType.Name,
            EventTypeName = p.Term.Event.Name,
            Node = p.Term.Node.ExtractNodeDetails()
        };

	    private static AlarmChangeSet BuildChangeSet(long fromVersion, long readVersion, List<Alarm> changeAlarms)
        {
            var changes = new List<AlarmChange>(changeAlarms.Count);

            foreach (var alarm in changeAlarms)
            {
                ChangeType type;

                // Deletion wins over creation; otherwise a CreateVersion after fromVersion marks a
                // new alarm, e.g. fromVersion 10 with CreateVersion 12 gives Added and with 8
                // gives Updated.
                if (alarm.IsDeleted)
                {
                    type = ChangeType.Deleted;
                }
                else if (alarm.CreateVersion > fromVersion)
                {
                    type = ChangeType.Added;
                }
                else
                {
                    type = ChangeType.Updated;
                }

                changes.Add(new AlarmChange() { ChangeType = type, ChangeData = BuildInfo(alarm) });
            }

            return new AlarmChangeSet(changes, readVersion);
		}

		/// <summary>
		/// Returns 0 when there are no alarms.
		/// </summary>
		private long MaxVersion(IEnumerable<Alarm> alarms) => alarms.Any() ? alarms.Max(alarm => alarm.Version) : 0;

	}
}
