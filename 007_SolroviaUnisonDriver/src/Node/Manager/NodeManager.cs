/*
 * Holds the in-memory node snapshot for the driver's root node and hands out branches of it to
 * per-node change handler tasks. OnStart loads the first snapshot. In each DoWork, if the database
 * reports changes to the node tables, the snapshot is reloaded incrementally from the previous
 * one. The new snapshot is swapped in unless its root is deleted or disabled. The versions are
 * then published and waiting tasks are pulsed. GetFor, Get and ChangesSinceVersion dereference the
 * loaded snapshot, so OnStart must run first.
 */
namespace Solrovia.Unison.Driver.Node.Manager
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using Autofac;
    using Solrovia.Unison.Common.Logger;
    using Solrovia.Unison.Driver.Core;
    using Solrovia.Unison.Driver.Core.Behaviour;
    using Solrovia.Unison.Driver.Core.TableTracker;
    using Solrovia.Unison.Driver.Core.TaskManager;
    using Solrovia.Unison.Driver.Core.Version;
    using Solrovia.Unison.Driver.Loading;
    using Solrovia.Unison.Driver.Node.Snapshot;
    using Solrovia.Unison.Model.TableTracker;

    internal class NodeManager : BaseManager, INodeSnapshotProvider
    {
        /// <summary>
        /// Only changes to these four node tables reach this manager.
        /// </summary>
        public override ITableChangeFilter Filter { get; } = 
            new ManagerTableChangeFilter(new[] { TableNames.Node, TableNames.NodeParam, TableNames.NodeRelation, TableNames.NodeReference })
            ;

        private readonly int _rootPk;
        private readonly IUnisonNodeLoader _nodeLoader;
        private readonly IVersionProviderService _versionProviderService;
        private readonly ILifetimeScope _container;
        private readonly ILogChannel _logger;

        private NodeSnapshot _headConfiguration;
        private long _nodeVersion;

        public NodeManager(IChangeHandlerTaskRunner handlerTaskRunner, IVersionProviderService versionProviderService, ILifetimeScope container, IDriverLogger logger, IDriverContextInfo contextInfo, IUnisonNodeLoader nodeLoader)
            : base(handlerTaskRunner, versionProviderService)
        {
            _container = container;
            _logger = logger.GetChannel("NodeManager");
            _versionProviderService = versionProviderService;
            _rootPk = contextInfo.RootNodePk;
            _nodeLoader = nodeLoader;

            VersionToProcess.Add(new TableVersionInfo(TableNames.Node, 0));
        }

        public INodeSnapshot GetFor(INodeIdentifier targetNode)
        {
            return _headConfiguration.BranchFrom(targetNode);
        }

        public INodeSnapshot GetFor(int targetNodePk)
        {
            return _headConfiguration.BranchFrom(new NodeIdentifier(targetNodePk));
        }

        public INodeSnapshot Get()
        {
            return _headConfiguration;
        }

        protected override IEnumerable<IHandlerTask> GetHandlerTasks<TNodeType>(INodeEssence node)
        {
            // We only want to run the chandler task if they have a matching registered type to run against
            if (!_container.IsRegistered<INodeChangeHandler<TNodeType>>())
            {
                yield break;
            }

            // The version record is keyed by node Pk and the handler name, so each node keeps its
            // own processed-version state.
            var version = _versionProviderService.GetOrCreate(node.Pk, "NodeChangeHandler");
            var task = new NodeChangeHandlerTask<TNodeType>(this, node, version, _container, _container.Resolve<IDriverLogger>(), _container.Resolve<IDriverLevelCodeHandler>());
            yield return task;
        }

        public long NodeVersion
        {
            get
            {
                // Interlocked gives atomic 64-bit reads and writes, which a plain long does not
                // guarantee on 32-bit platforms.
                return Interlocked.Read(ref _nodeVersion);
            }
            private set
            {
                Interlocked.Exchange(ref _nodeVersion, value);
            }
        }

        public override void OnStart()
        {
            SupervisorLog.Debug("Starting NodeManager, loading nodes into memory...", nameof(OnStart));
            var sw = Stopwatch.StartNew();
            _headConfiguration = _nodeLoader.LoadNodes(_rootPk);
            NodeVersion = _headConfiguration.Version;

            SupervisorLog.Debug($"Finished loading Nodesnapshot. Time taken={sw.Elapsed}", nameof(OnStart));
        }

        public override void DoWork()
        {
            var databaseVersionInfo = GetDatabaseVersionInfo();


            if (databaseVersionInfo.Any())
            {
                // Passing the current snapshot lets the loader build the new one from it instead
                // of starting from scratch.
                var newConfiguration = _nodeLoader.LoadNodes(_rootPk, _headConfiguration);

                // Otherwise there will be a loop.
                if (newConfiguration.Root.IsDeleted || !newConfiguration.Root.Enabled)
                    return; // Do Nothing - must wait for the root node to be restored

                SupervisorLog.Debug($"Core nodesnapshot upgrading from {_headConfiguration.Version} to {newConfiguration.Version}", nameof(DoWork));
                _logger.Debug($"Core nodesnapshot upgrading from {_headConfiguration.Version} to {newConfiguration.Version}");
                _headConfiguration = newConfiguration;
            }

            // Runs even when nothing changed or the reload was skipped, so the published versions
            // always match the snapshot being served.
            NodeVersion = _headConfiguration.Version;
            // For example, a NodeVersion of 120 and a DbVersion of 125 give a ManagerVersion of
            // 125; the tasks compare their own state against this value.
            ManagerVersion = Math.Max(NodeVersion, databaseVersionInfo.DbVersion); // Certain optimizations may require the DbVersion to be higher than the node version
            // Wakes the handler tasks so they check the new versions.
            Tasks.PulseAll();
        }

        internal NodeChangeSet ChangesSinceVersion(INodeIdentifier targetNode, long version)
        {
            return _headConfiguration.BranchFrom(targetNode).ChangesSinceVersion(version);
        }

        public IDictionary<int, long> GetServerVersions()
        {
            return _headConfiguration.ServerDatabaseVersions;
        }
    }
}
