/*
 * Keeps the latest disarm record for each node and hands per-node tasks the changes in disarm
 * state below their tree path. ProcessDisarmRecord stores records in a concurrent dictionary keyed
 * by node PK and marks the manager modified. ConfirmVersion sets the manager version and, only
 * when something arrived since the last confirmation, wakes the tasks. GetHandlerTasks creates one
 * StatusDisarmHandlerTask per node when a handler for the node type is registered. Each task
 * snapshots the records under its path with the current manager version, compares it with its
 * previous snapshot and calls the resolved handler. It keeps the new snapshot and version only
 * when the handler succeeds.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.TaskManager;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Driver.Status.Engine;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Status.Disarm.Manager
{
    public class DisarmChangeHandler<TNode> : IDisarmChangeHandler<TNode>, IDisarmChangeHandlerFunctions
    {
        /// <summary>
        /// The holder callback receives this instance through IDisarmChangeHandlerFunctions, so the
        /// caller can configure it, such as assigning Update, during construction.
        /// </summary>
        public DisarmChangeHandler(Action<IDisarmChangeHandlerFunctions> holder)
        {
            holder.Invoke(this);
        }

        public Func<INodeContext, DisarmChangeSet, bool> Update { get; set; }

        #region Implementation of IDisarmChangeHandler<TNode>

        /// <summary>
        /// Forwards to the Update delegate, so the handler's result is whatever the assigned
        /// function returns.
        /// </summary>
        bool IDisarmChangeHandler<TNode>.Update(INodeContext nc, DisarmChangeSet changeSet)
        {
            return Update(nc, changeSet);
        }
        #endregion
    }

    /// <summary>
    /// Manager version of DisarmRecord
    /// </summary>
    internal class DisarmRecord
    {
        internal DisarmRecord(MaskCommand maskCommand)
        {
            // A null command leaves every property at its default: not system, not masked, no due
            // time, default mask mode and null definitions.
            if (maskCommand == null)
            {
                return;
            }

            IsSystem = maskCommand.IsSystem;
            // Masked needs a non-null, non-empty definition array; an empty array gives Masked
            // false but is still cloned below.
            Masked = maskCommand.MaskedStatusDefinitions != null && maskCommand.MaskedStatusDefinitions.Length > 0;
            MaskMode = maskCommand.MaskMode;
            DueTime = maskCommand.DueTime;
            if (maskCommand.MaskedStatusDefinitions == null)
            {
                return;
            }

            // Array.Clone makes a new array, but the StatusDefinition elements are shared with the
            // command.
            MaskedStatusDefinitions = (Engine.StatusDefinition[]) maskCommand.MaskedStatusDefinitions.Clone();
        }

        public bool IsSystem { get; set; }
        public bool Masked { get; set; }
        public DateTime? DueTime { get; set; }
        public Engine.MaskMode MaskMode { get; set; }
        public Engine.StatusDefinition[] MaskedStatusDefinitions { get; set; }
    }

    /// <summary>
    /// Manager version of NodeDisarmRecord
    /// </summary>
    internal class NodeDisarmRecord
    {
        internal NodeDisarmRecord(Engine.NodeStatusRecord nodeStatusRecord)
        {
            NodePk = nodeStatusRecord.NodePk;
            NodePath = nodeStatusRecord.NodePath;
            // A missing mask stays null rather than becoming an empty DisarmRecord, which the
            // Has*Mask checks rely on.
            NodeMask = nodeStatusRecord.NodeMask != null ? new DisarmRecord(nodeStatusRecord.NodeMask) : null;
            SystemMask = nodeStatusRecord.SystemMask != null ? new DisarmRecord(nodeStatusRecord.SystemMask) : null;
            MaskVersion = nodeStatusRecord.MaskVersion;
        }

        public int NodePk { get; set; }
        public string NodePath { get; set; }
        public DisarmRecord SystemMask { get; set; }
        public DisarmRecord NodeMask { get; set; }
        public long MaskVersion { get; set; }

        public bool HasAnyMask => HasNodeMask || HasSystemMask;
        public bool HasSystemMask => SystemMask != null && SystemMask.Masked;
        public bool HasNodeMask => NodeMask != null && NodeMask.Masked;

        /// <summary>
        /// A masked system mask disarms in any mode, while a node mask disarms only in
        /// MaskMode.Default. For example, a masked node mask in another mode with no system mask
        /// gives HasAnyMask true but Disarmed false.
        /// </summary>
        public bool Disarmed => HasSystemMask || (HasNodeMask && NodeMask.MaskMode == Engine.MaskMode.Default);
    }

    internal class StatusDisarmManager : BaseManager
    {
        private readonly IUnisonDataContextFactory _dcf;
        private readonly ILifetimeScope _container;
        private readonly ConcurrentDictionary<int, NodeDisarmRecord> _disarmRecords;
        private readonly IDriverLogger _driverLogger;
        private readonly IDriverLevelCodeHandler _driverLevelCodeHandler;

        /// <summary>
        /// Set by every ProcessDisarmRecord and cleared only by ConfirmVersion, both under
        /// VersionLock.
        /// </summary>
        private bool _modified;

        public StatusDisarmManager(IUnisonDataContextFactory dataContextFactory, IChangeHandlerTaskRunner taskRunner,
            IVersionProviderService versionService, ILifetimeScope container, 
            IDriverLevelCodeHandler driverLevelCodeHandler, IDriverLogger driverLogger)
            : base(taskRunner, versionService)
        {
            _dcf = dataContextFactory;
            _container = container;
            _modified = false; // track whether we have observed changes since last version was exchanged via ManagerVersion 
            _driverLogger = driverLogger;
            _driverLevelCodeHandler = driverLevelCodeHandler;
            _disarmRecords = new ConcurrentDictionary<int, NodeDisarmRecord>();
        }

        protected override IEnumerable<IHandlerTask> GetHandlerTasks<TNodeType>(INodeEssence node)
        {
            // With no handler registered for this node type, no task is created for the node.
            if (!_container.IsRegistered<IDisarmChangeHandler<TNodeType>>())
            {
                yield break;
            }

            var checkVersion = new StatusDisarmVersion(_dcf, node, Constants.DisarmVersionName);
            var allocator = _container.Resolve<INodeContextProvider>();
            var result = new StatusDisarmHandlerTask<TNodeType>(this, checkVersion, allocator, _container, _driverLogger, _driverLevelCodeHandler);

            yield return result;
        }

        #region Implementation of BaseManager

        public override ITableChangeFilter Filter { get; }

        public override void DoWork()
        {
            // Do nothing - we just monitor the version in StatusDisarmHandlerTask
        }

        #endregion

        /// <summary>
        /// Confirms the manager version a driver has completed processing
        /// </summary>
        /// <param name="managerVersion">Manager version</param>
        public void ConfirmVersion(long managerVersion)
        {
            lock (VersionLock)
            {
                ManagerVersion = managerVersion;

                if (_modified)
                {
                    // Tasks are woken only when a record arrived since the last confirmation, so
                    // repeated confirmations with no new records do nothing more than set the
                    // version.
                    Tasks.PulseAll();
                    _modified = false;
                }
            }
        }

        /// <summary>
        /// Process disarm record, storing it in the _disarmRecords structure and 
        /// flagging the manager as modified.
        /// </summary>
        /// <param name="disarmRecord">Disarm record to be accepted</param>
        public void ProcessDisarmRecord(NodeDisarmRecord disarmRecord)
        {
            // Shares VersionLock with ConfirmVersion, so a record cannot set the flag between the
            // pulse and the reset and then be lost.
            lock (VersionLock)
            {
                _modified = true;
                // The latest record for a node PK replaces any earlier one.
                _disarmRecords.AddOrUpdate(disarmRecord.NodePk, disarmRecord, (key, old) => disarmRecord);
            }
        }

        internal DisarmRecordSet GetRecordSet(string rootPath)
        {
            // The version is read before the records are copied and without VersionLock, so the
            // snapshot may hold records newer than the version it carries.
            var version = ManagerVersion; // stash current manager version
            // Plain string prefix match, so the node at rootPath itself and every record whose
            // path begins with it are included; ToList copies the matches into a list owned by the
            // set.
            return new DisarmRecordSet(_disarmRecords.Values.Where(r => r.NodePath.StartsWith(rootPath)).ToList(), version);
        }
    }

    internal class DisarmRecordSet : IEnumerable<NodeDisarmRecord>
    {
        readonly IList<NodeDisarmRecord> _records;

        internal DisarmRecordSet(IList<NodeDisarmRecord> records, long version)
        {
            Version = version;
            _records = records;
        }

        public long Version { get; }

        public IEnumerator<NodeDisarmRecord> GetEnumerator()
        {
            return _records.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _records.GetEnumerator();
        }
    }

    /// <summary>
    /// Disarm handler task for a node. It watches the manager version to determine whether the disarm configuration changed,
    /// builds a change set of the nodes whose disarm state changed since the last record set and passes it to the driver's handler.
    /// </summary>
    /// <typeparam name="TNodeType">Node type in driver (for logging)</typeparam>
    internal class StatusDisarmHandlerTask<TNodeType> : BaseHandlerTask
    {
        /// <summary>
        /// Static per closed generic type, so each node type logs on its own channel.
        /// </summary>
        private static readonly string _loggerChannelName = $"Driver.Status StatusDisarmHandlerTask<{typeof(TNodeType).Name}>";
        private readonly StatusDisarmManager _manager;
        private readonly INodeContextProvider _contextAllocator;

        private DisarmRecordSet _recordSet;

        internal StatusDisarmHandlerTask(StatusDisarmManager manager, IVersion version, INodeContextProvider contextAllocator, ILifetimeScope container, IDriverLogger logger, IDriverLevelCodeHandler handler)
            : base(version, logger.GetChannel(_loggerChannelName), handler, container)
        {
            _manager = manager;
            _contextAllocator = contextAllocator;
            // Starts from an empty set with version 0, so on the first run every record has no
            // previous entry and only the MaskVersion check can skip it.
            _recordSet = new DisarmRecordSet(new List<NodeDisarmRecord>(0), 0);
            OnWorkAction = TaskHandler;
        }

        public override void OnStart()
        {
            Activator.Set(); // ensure we hit execution pronto
        }

        /// <summary>
        /// Handle work - each task belongs to a node, but we take the DisarmChangeSet for all nodes below its tree path.
        /// </summary>
        private bool TaskHandler()
        {
            var nc = _contextAllocator.For(Node);
            if (nc == null)
            {
                // Nothing is stored on this path, so the next run compares against the same
                // previous snapshot.
                return false; // Context isn't ready yet.
            }

            var result = ProcessChanges(nc, out var recordSet);
            if (result)
            {
                // The snapshot and version advance only when the handler reports success; after a
                // failure, the next run compares against the old snapshot and offers the same
                // changes again.
                _recordSet = recordSet;
                CurrentVersion.Update(_recordSet.Version);
            }

            return result;
        }

        private bool ProcessChanges(INodeContext nc, out DisarmRecordSet recordSet)
        {
            var changes = GetChanges(out recordSet);

            IDisarmChangeHandler<TNodeType> handler;
            // The handler is resolved in a child scope for this node context and disposed after
            // each run.
            using (var childContainer = BeginLifetimeScope(nc))
            {
                handler = childContainer.Resolve<IDisarmChangeHandler<TNodeType>>();
                // The handler is called even when the change set is empty. Exceptions from it are
                // not rethrown from this method.
                return DriverCodeHandler.HandleWithoutRethrow(() => handler.Update(nc, new DisarmChangeSet(changes)), "Update");
            }
        }

        /// <summary>
        /// Determine changes since last version observed, if any.
        /// </summary>
        private IList<DisarmChange> GetChanges(out DisarmRecordSet recordSet)
        {
            recordSet = _manager.GetRecordSet(TreePath);
            return BuildChangeSet(recordSet);
        }

        private IList<DisarmChange> BuildChangeSet(DisarmRecordSet recordSet)
        {
            var changes = new List<DisarmChange>();
            foreach (var record in recordSet)
            {
                // Previous state is matched by node PK with a linear search of the old snapshot.
                // Nodes that drop out of the new set produce no change entry.
                NodeDisarmRecord oldRecord = _recordSet.FirstOrDefault(m => m.NodePk == record.NodePk);
                // Only a change in the derived Disarmed value counts; a different mask with the
                // same outcome is skipped.
                if (oldRecord != null && oldRecord.Disarmed == record.Disarmed)
                {
                    continue;
                }

                // Records whose MaskVersion is not above TaskVersion are skipped even if their
                // state differs. For example, with TaskVersion 5 and MaskVersion 5, the record is
                // skipped.
                if (record.MaskVersion <= TaskVersion)
                {
                    continue;
                }

                changes.Add(new DisarmChange
                {
                    NodePk = record.NodePk,
                    NodePath = record.NodePath,
                    Disarmed = record.Disarmed,
                    DueTime = GetDueTime(record)
                });
            }

            return changes;
        }

        private DateTime? GetDueTime(NodeDisarmRecord record)
        {
            // An absent mask counts as DateTime.MinValue so it never wins the comparison, while a
            // present mask with no due time yields null. With a node mask due at 10:00 and no
            // system mask, the comparison is 10:00 against MinValue, giving 10:00. With both masks
            // absent, MinValue is returned.
            DateTime? nodeDueTime = record.NodeMask != null ? record.NodeMask.DueTime : DateTime.MinValue;
            DateTime? systemDueTime = record.SystemMask != null ? record.SystemMask.DueTime : DateTime.MinValue;
            if (!nodeDueTime.HasValue || !systemDueTime.HasValue)
            {
                // a mask without a due time means there is no due time
                return null;
            }

            if (nodeDueTime > systemDueTime)
            {
                return nodeDueTime;
            }

            return systemDueTime;
        }
    }
}
