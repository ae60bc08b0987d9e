/*
 * Tracks the alarm table version, creates a change handler task for each node whose type has an
 * alarm handler registered, and answers direct alarm queries. DoWork reads database version info,
 * stores the alarm table's highest version and the overall database version, then pulses the
 * tasks, which read these values through this shared instance. WithPk and WhereCookieContains each
 * open a new data context and build AlarmInfo objects with the task's BuildInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autofac;
using Autofac.Core;
using Autofac.Core.Lifetime;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Data;
using Solrovia.Unison.Driver.Alarms;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Driver.Core.TaskManager;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver.Alarms.Manager
{
    internal class AlarmManager : BaseManager, IAlarmProvider
    {
		private readonly IUnisonDataContextFactory _dataContextFactory;
		private readonly IVersionProviderService _versionProvider;
		private readonly INodeContextProvider _nodeContextAllocator;
		private readonly ILifetimeScope _container;
        private readonly IDriverLevelCodeHandler _handler;
        private readonly IDriverLogger _logger;

        private long _alarmVersion;

        public AlarmManager(
			IUnisonDataContextFactory dataContextFactory, 
            IChangeHandlerTaskRunner taskRunner, 
            INodeContextProvider nodeContextAllocator, 
            IVersionProviderService versionProvider,
			ILifetimeScope container,
			IDriverLevelCodeHandler handler,
			IDriverLogger logger) 
            : base(taskRunner, versionProvider)
		{
            _dataContextFactory = dataContextFactory;
            _versionProvider = versionProvider;
            _nodeContextAllocator = nodeContextAllocator;
            _container = container;
            _handler = handler;
            _logger = logger;
        }

		public override ITableChangeFilter Filter { get; } = new ManagerTableChangeFilter(TableNames.Alarm);

		protected override IEnumerable<IHandlerTask> GetHandlerTasks<TNodeType>(INodeEssence node)
        {
			// Without a registered alarm handler for this node type no task is created and no
			// version record is fetched.
			if (!_container.IsRegistered<IAlarmChangeHandler<TNodeType>>())
			{
				yield break;
			}

			// Keyed by node pk and this fixed name, so each node keeps its own alarm processing
			// version.
			var version = _versionProvider.GetOrCreate(node.Pk, "AlarmChangeHandler");

            var handlerTask = new AlarmChangeHandlerTask<TNodeType>(
                _dataContextFactory,
				this,
				version,
				_nodeContextAllocator,
				_container,
                _logger,
                _handler);

            yield return handlerTask;
        }

        public long AlarmVersion
        {
            // Interlocked access lets task threads read the 64-bit version while DoWork writes it,
            // without torn reads on 32-bit processes.
            get { return Interlocked.Read(ref _alarmVersion); }
            private set { Interlocked.Exchange(ref _alarmVersion, value); }
        }

        public override void DoWork()
        {
            var dbVersionInfo = GetDatabaseVersionInfo();
            var tableVersions = dbVersionInfo.Where(v => Filter.InterestedInTable(v.TableName)).ToList();

            // With no alarm table entry AlarmVersion keeps its previous value; several matching
            // entries resolve to the highest.
            if (tableVersions.Any())
            {
                AlarmVersion = tableVersions.Max(v => v.Version);
            }

            ManagerVersion = dbVersionInfo.DbVersion;

            // Pulsed only after both versions are stored, so woken tasks read the new values.
            Tasks.PulseAll();
        }

        public AlarmInfo WithPk(int pk)
        {
            using (var context = _dataContextFactory.NewContext())
            {
                var alarm = context.Alarms.FirstOrDefault(a => a.Pk == pk);
                // Alarm is used as the generic argument only to reach the static BuildInfo.
                return alarm == null ? null : AlarmChangeHandlerTask<Alarm>.BuildInfo(alarm);
			}
		}

        public IEnumerable<AlarmInfo> WhereCookieContains(string cookieSearch)
        {
            using (var context = _dataContextFactory.NewContext())
            {
				// The first ToList runs the filter in the database; the second materializes the
				// built results before the context is disposed.
				return context.Alarms.Where(a => !a.IsDeleted && !a.CloseDate.HasValue && a.Cookie.Contains(cookieSearch))
					.ToList()
					.Select(AlarmChangeHandlerTask<Alarm>.BuildInfo)
					.ToList();
            }
        }
    }
}
