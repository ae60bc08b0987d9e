/*
 * Tracks database versions for the card profile and card profile field tables, and creates one
 * handler task per node type that has a card profile change handler registered. DoWork reads the
 * current database versions and stores the highest version among the two tables along with the
 * overall database version. It then pulses the tasks so they can compare their own versions
 * against these. Each task is built with this manager and reads both versions from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Driver.Core.TaskManager;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;
using Autofac;

namespace Solrovia.Unison.Driver.CardProfiles.Manager
{
    internal sealed class CardProfileManager : BaseManager
    {
        private readonly IUnisonDataContextFactory _dataContextFactory;
        private readonly INodeContextProvider _contextAllocator;
        private readonly IVersionProviderService _versionProvider;
        private readonly ILifetimeScope _container;
        private readonly IDriverLevelCodeHandler _handler;
        private readonly IDriverLogger _logger;

        /// <summary>
        /// Only changes to these two tables count towards CardProfileVersion.
        /// </summary>
        public override ITableChangeFilter Filter { get; } = new ManagerTableChangeFilter(new[]
        {
            TableNames.CardProfile,
            TableNames.CardProfileField,            
        });

        public CardProfileManager(
            IUnisonDataContextFactory dataContextFactory,
            IChangeHandlerTaskRunner taskRunner,
            INodeContextProvider contextAllocator,
            IVersionProviderService versionProvider,
            ILifetimeScope container,
            IDriverLevelCodeHandler handler,
            IDriverLogger logger
        ) : base(taskRunner, versionProvider)
        {
            _dataContextFactory = dataContextFactory;
            _contextAllocator = contextAllocator;
            _versionProvider = versionProvider;
            _handler = handler;
            _logger = logger;

            _container = container;
        }

        /// <summary>
        /// Read and written with Interlocked so readers on other threads never see a torn 64-bit
        /// value.
        /// </summary>
        private long _cardProfileVersion;
        public long CardProfileVersion
        {
            get => Interlocked.Read(ref _cardProfileVersion);
            private set => Interlocked.Exchange(ref _cardProfileVersion, value);
        }

        /// <summary>
        /// <param name="node">Represents the node that has a permission to execute handler for the given manager</param>
        /// </summary>
        protected override IEnumerable<IHandlerTask> GetHandlerTasks<TNodeType>(INodeEssence node)
        {
            // No handler registered for this node type means no task at all.
            if (!_container.IsRegistered<ICardProfileChangeHandler<TNodeType>>())
                yield break;

            // Keyed by node and the same name that UnsynchronizeCardProfiles resets, which links
            // the two.
            var version = _versionProvider.GetOrCreate(node.Pk, "CardProfileChangeHandler");

            yield return new CardProfileChangeHandlerTask<TNodeType>(
                _dataContextFactory,
                this,
                version,
                _contextAllocator,
                _container,
                _logger,
                _handler
                );
        }

        public override void DoWork()
        {
            var driverVersion = GetDatabaseVersionInfo();

            var cardProfileVersions = driverVersion.Where(v => Filter.InterestedInTable(v.TableName)).ToList();

            // With no matching tables CardProfileVersion keeps its previous value, which starts at
            // 0.
            if (cardProfileVersions.Any())
                CardProfileVersion = cardProfileVersions.Max(v => v.Version); //the largest version we are interested in, or the start version if none of interest

            ManagerVersion = driverVersion.DbVersion; //the largest version we saw, irrespective of whether interested in it or not

            // Pulsed only after both versions are stored.
            Tasks.PulseAll();
        }
    }
}
