/*
 * Keeps the set of active nodes in step with the Node table rows under the driver's root node.
 * Database version notices and manual activate or deactivate requests signal the Activator. DoWork
 * then reloads the subtree when the version has moved (at most once every 5 seconds unless a
 * manual request is pending) and walks the nodes in sorted order. For each node it calls
 * TryActivate for the node's runtime type or Deactivate, and afterwards it deactivates anything it
 * did not visit. When a node fails or is disabled, the nodes after it whose TreePath starts with
 * its path are deactivated. DeactivateNode blocks until a pass ends with no manual request
 * pending, and a restart request is a blocking deactivate followed by an activate.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Driver.Loading;
using Solrovia.Unison.Model.Extensions;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;

#endregion

namespace Solrovia.Unison.Driver.Lifetime
{
    internal class NodeActivatorTask : IDatabaseChangeSubscription, ITask, IManualNodeActivator
    {
        private readonly INodeActivator _nodeActivator;
        private readonly IUnisonTypeResolver _unisonTypeResolver;
        private readonly object _processLock = new object();
        private readonly object _manualRequestLock = new object();
        private readonly IUnisonDataContextFactory _unisonDataContextFactory;
        /// <summary>
        /// Pks held off by DeactivateNode. IsEnabled treats them as disabled until ActivateNode
        /// removes them.
        /// </summary>
        private readonly SynchronizedCollection<int> _manualyDeactivated = new SynchronizedCollection<int>();
        /// <summary>
        /// Set by callers of DeactivateNode and ActivateNode and read and cleared in DoWork, so a
        /// request made during a pass causes another pass.
        /// </summary>
        private volatile bool _manualRequest;
        /// <summary>
        /// The last loaded snapshot, sorted by NodeEssence.Compare. It is null until the first
        /// TryLoadChanges call, which replaces it only when a change is detected.
        /// </summary>
        private List<NodeEssence> _nodes;
        private readonly NodeEssence _rootNode;
        /// <summary>
        /// Set when TryActivate returns false during a pass, and it drives the retry paths in
        /// DoWork.
        /// </summary>
        private bool _failed;
        /// <summary>
        /// The highest version processed so far. Zero means nothing has been loaded yet, which
        /// forces the first load.
        /// </summary>
        private long _currentVersion;

        /// <summary>
        /// Accumulates versions from database notices and from ActivateNode, and is always accessed
        /// under _processLock.
        /// </summary>
        internal DatabaseVersionInfo _versionToProcess = new DatabaseVersionInfo();

        public NodeActivatorTask(IDriverContextInfo driverInfo , IUnisonDataContextFactory unisonDataContextFactory, INodeActivator nodeActivator, UnisonNodeTypeResolver nodeTypeResolver, IDriverLogger logger)
        {
            // Only changes to the Node table reach DatabaseVersionChanged.
            Filter = new CustomTableChangeFilter(new[] { TableNames.Node });
            Activator = new TaskActivator();
            _unisonDataContextFactory = unisonDataContextFactory;
            _nodeActivator = nodeActivator;
            _unisonTypeResolver = nodeTypeResolver;

            _nodeActivator.RestartRequested += NodeActivator_RestartRequested;

            // If the root lookup fails, _rootNode stays null and TryLoadChanges always returns
            // false, so no node is ever activated.
            try
            {
                using (var context = _unisonDataContextFactory.NewContext())
                {
                    var root = context.Nodes.First(n => n.Pk == driverInfo.RootNodePk);
                    _rootNode = root.ExtractEssence();
                }
            }
            catch (Exception e)
            {
                logger.GetChannel(string.Empty).Error("NodeActivatorTask init root error: ", e);
            }
        }

        private void NodeActivator_RestartRequested(object sender, RestartRequestedEventArgs eventArgs)
        {
            RestartNode(eventArgs.NodePk , eventArgs.MinVersion);
        }

        /// <summary>
        /// DeactivateNode blocks until a DoWork pass completes, so the node is fully stopped before
        /// ActivateNode releases it again.
        /// </summary>
        private void RestartNode(int nodePk , long? minVersion)
        {
            DeactivateNode(nodePk);
            ActivateNode(nodePk, minVersion);
        }

        private bool TryLoadChanges()
        {
            _nodes = _nodes ?? new List<NodeEssence>();

            if (_rootNode == null)
            {
                return false;
            }

            var hasChange = false;
            var prevVersion = _currentVersion;
            List<NodeEssence> newNodes = null;
            long minVersion;
            lock (_processLock)
            {
                // The requested version is read before the query, so a notice that arrives during
                // the load raises _versionToProcess above this value and triggers another load.
                minVersion = _versionToProcess.Version;
            }

            try
            {
                using (var context = _unisonDataContextFactory.NewContext())
                {
                    // The TreePath prefix match picks up the root and every descendant. ToList
                    // runs the query before ExtractEssence is applied to the loaded rows.
                    newNodes = context.Nodes
                        .Where(n => n.TreePath.StartsWith(_rootNode.TreePath))
                        .ToList()
                        .Select(n => n.ExtractEssence())
                        .ToList();
                }

                // A change is detected only from a different node count or a differing Pk,
                // IsDeleted, Enabled or Init. A change to any other field alone keeps the old
                // snapshot.
                if (newNodes.Count != _nodes.Count)
                {
                    hasChange = true;
                }
                else
                {
                    foreach (var newNode in newNodes)
                    {
                        if (!_nodes.Any(p => p.Pk == newNode.Pk && p.IsDeleted == newNode.IsDeleted && p.Enabled == newNode.Enabled && p.Init == newNode.Init))
                        {
                            hasChange = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
                // The version is left as it was, so a later pass loads these changes again.
                return false;
            }

            if (hasChange)
            {
                _nodes = newNodes;
                _nodes.Sort(NodeEssence.Compare);
            }

            // Worked example: minVersion 12, prevVersion 10 and a highest node version of 11 give
            // 12, so DoWork does not reload until a later notice exceeds 12.
            _currentVersion = Math.Max(minVersion, Math.Max(prevVersion, _nodes.Max(n => n.Version)));

            // The first successful load always reports a change, so the first pass walks every
            // node.
            return (prevVersion == 0) || hasChange;
        }

        private bool IsEnabled(NodeEssence node)
        {
            return node.Enabled && !node.IsDeleted && !_manualyDeactivated.Contains(node.Pk);
        }

        /// <summary>
        /// Deactivates, but waits for it to be complete before returning
        /// </summary>
        public void DeactivateNode(int nodePk)
        {
            // A pk that is already held off returns at once without waiting for a pass.
            if (_manualyDeactivated.Contains(nodePk))
            {
                return;
            }
            _manualyDeactivated.Add(nodePk);

            lock (_manualRequestLock)
            {
                _manualRequest = true;
                Activator.Set();

                // Wait releases the lock until DoWork calls PulseAll at the end of a pass with no
                // manual request pending.
                Monitor.Wait(_manualRequestLock);
            }
        }

        /// <summary>
        /// Activates, but returns immediately
        /// </summary>
        public void ActivateNode(int nodePk, long? minNodeVersion)
        {
            // This only reverses an earlier DeactivateNode; any other pk is ignored.
            if (!_manualyDeactivated.Contains(nodePk))
            {
                return;
            }

            if (minNodeVersion != null)
            {
                lock (_processLock)
                {
                    // Merging minNodeVersion makes DoWork reload until its snapshot reaches at
                    // least that version.
                    _versionToProcess.Add(new TableVersionInfo(TableNames.Node, minNodeVersion.Value));
                }
            }

            _manualyDeactivated.Remove(nodePk);

            _manualRequest = true;
            Activator.Set();
        }

        #region IDatabaseChangeSubscription

        public void DatabaseVersionChanged(DatabaseVersionInfo versionDetails)
        {
            lock (_processLock)
            {
                _versionToProcess.Merge(versionDetails);
                // Merging and signalling under the same lock that DoWork takes to read the version
                // keeps the read consistent with the merge.
                Activator.Set();
            }
        }

        #endregion IDatabaseChangeSubscription

        #region ITask

        public ITableChangeFilter Filter { get; private set; }

        public void DoWork()
        {
            var needsLoad = false;
            NodeEssence failedNode = null;
            List<NodeEssence> desiredNodes = null;
            IEnumerator<NodeEssence> nodeEnumerator = null;


            // The threshold starts in the past so the first check in this call can load
            // immediately.
            var loadThreshold = DateTime.Now.AddSeconds(-1);
            while (true)
            {
                // Check for any potential change in db (at most once every 5 seconds, unless a manual request resets the threshold)
                long dbVersion = 0;
                lock (_processLock)
                {
                    dbVersion = _versionToProcess.Version;
                }
                // A load happens only when nothing has been loaded yet or a notified version is
                // ahead, and the threshold has passed.
                if ((_currentVersion == 0 || _currentVersion < dbVersion) && loadThreshold < DateTime.Now)
                {
                    needsLoad = TryLoadChanges();
                    loadThreshold = DateTime.Now.AddSeconds(5);
                }

                // This becomes true once a pass that had a failure has visited every node in the
                // snapshot. The walk then restarts from the first node, after a 5 second pause
                // unless a reload is due.
                var needsRetry = (_failed && desiredNodes?.Count == _nodes.Count);
                if (needsRetry && !needsLoad)
                {
                    Task.Delay(5000).Wait();
                }

                lock (_manualRequestLock)
                {
                    // If this is the second time around, and a manual request has occurred in the meantime, do it again
                    if (needsLoad || _manualRequest || needsRetry)
                    {
                        if (_manualRequest && _currentVersion < dbVersion)
                        {
                            // If we have a manual request (node changed state), we need to recheck all nodes, and to eliminate resetting the activate flag, process it immediately
                            loadThreshold = DateTime.Now.AddSeconds(-1);
                            // Because the threshold was reset, the next iteration reloads before
                            // the walk restarts.
                            continue;
                        }

                        _manualRequest = false;
                        _failed = false;
                        needsLoad = false;
                        // Starts a fresh walk from the first node with an empty desired list,
                        // dropping any walk that was in progress.
                        nodeEnumerator = _nodes.GetEnumerator();

                        desiredNodes = new List<NodeEssence>();
                        failedNode = null;
                    }
                }

                // The loop exits when no walk was started in this call or when the current walk
                // has run out of nodes.
                if (nodeEnumerator == null || !nodeEnumerator.MoveNext() || nodeEnumerator.Current == null)
                {
                    break;
                }
                var node = nodeEnumerator.Current;
                // Every visited node is kept, including those being deactivated, so
                // DeactivateAllBut removes only active nodes that are absent from the snapshot.
                desiredNodes.Add(node);

                // If we have a failed node, and we're still looking at it's children, deactivate
                if (failedNode != null && node.TreePath.StartsWith(failedNode.TreePath))
                {
                    // Try deactivate first - if it's a child of a failed node it is implicitly wrong!
                    _nodeActivator.Deactivate(node.Pk);
                    continue;
                }

                // The walk has left the failed node's subtree; the snapshot's sort order keeps
                // descendants right after their parent.
                failedNode = null;
                if (IsEnabled(node))
                {
                    // TryActivate is generic over a node type known only at runtime, so the method
                    // is looked up by name on the activator's runtime type and closed over the
                    // resolved type.
                    var tryActivateMi = _nodeActivator.GetType().GetMethod("TryActivate")
                        .MakeGenericMethod(_unisonTypeResolver.ResolveTypeFromKey(node.NodeTypePk));
                    
                    if (!(bool)tryActivateMi.Invoke(_nodeActivator, new object[] { node }))
                    {
                        // Its descendants are deactivated as the walk reaches them, and _failed
                        // schedules a retry.
                        failedNode = node;
                        _failed = true;
                    }
                }
                else
                {
                    _nodeActivator.Deactivate(node.Pk);
                    // A disabled node also has its subtree deactivated, but because _failed is not
                    // set, this alone causes no retry.
                    failedNode = node;
                }
            }

            // desiredNodes is null when no walk happened in this call, and in that case nothing is
            // removed.
            if (desiredNodes != null)
            {
                _nodeActivator.DeactivateAllBut(desiredNodes);
            }

            lock (_manualRequestLock)
            {
                // If we have an additional request trigger, run again this time around
                if (_manualRequest)
                {
                    // With a request still pending, another run is signalled and no pulse is sent,
                    // so DeactivateNode callers wait for a pass that sees their request.
                    Activator.Set();
                    return;
                }

                // Wakes every DeactivateNode caller blocked in Monitor.Wait.
                Monitor.PulseAll(_manualRequestLock);

                if (_failed)
                {
                    // If _failed is still set, the task pauses 1 second and then signals the
                    // activator again.
                    Task.Delay(1000).Wait();
                    Activator.Set();
                }
            }
        }

        public void OnStart()
        {
            Activator.Set();
        }

        public void OnStop()
        {
            // An empty list deactivates every active node.
            _nodeActivator.DeactivateAllBut(new List<NodeEssence>(0));
        }

        #endregion ITask

        public TaskActivator Activator { get; set; }
    }
}
