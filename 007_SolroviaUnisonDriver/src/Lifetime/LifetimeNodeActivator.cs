/*
 * Activates and deactivates individual nodes and tracks the active ones in _activatedNodes, keyed
 * by pk. TryActivate waits for every manager to reach the node's version, registers behaviours for
 * the root node, makes sure the node is initialised in the database, allocates a NodeContext,
 * calls the type's lifetime handler Start if one is registered, and attaches each manager's
 * handler tasks to the context. Deactivate reverses this: it disposes the tasks, calls Stop,
 * releases the context and forgets the pk. A TryActivate that returns false has recorded nothing,
 * so the caller can retry. Restart requests from the NodeRestartRequestor are re-raised as the
 * RestartRequested event.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using WELNETEC.DebugTools;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Loading;
using Solrovia.Unison.Model.Extensions;
using Solrovia.Unison.Model.Interfaces;

#endregion

namespace Solrovia.Unison.Driver.Lifetime
{
    /// <summary>
    /// Will Activate and Deactivate Lifetime Managers in a unison driver node
    /// </summary>
    internal class LifetimeNodeActivator : INodeActivator
    {
        #region Private Fields

        private readonly int _rootNodePk;
        /// <summary>
        /// A pk is added only after TryActivate fully succeeds and is removed by Deactivate, so
        /// presence here means the node is active.
        /// </summary>
        private readonly Dictionary<int, NodeContext> _activatedNodes;
        private readonly NodeContextAllocator _contextAllocator;
        private readonly IUnisonTypeResolver _unisonNodeTypeResolver;
        private readonly AggregateHandlerProcessor _behaviourProcessor;
        private readonly ManagerAggregator _managers;
        private readonly IUnisonDataContextFactory _unisonDataContextFactory;
        private readonly ILifetimeScope _container;

        #endregion Private Fields

        public LifetimeNodeActivator(IUnisonDataContextFactory unisonDataContextFactory, AggregateHandlerProcessor behaviourProcessor, ManagerAggregator managers, NodeContextAllocator contextAllocator, UnisonNodeTypeResolver unisonNodeTypeResolver, ILifetimeScope container , Core.Drivers.NodeRestartRequestor nodeRestartRequestor,
            Node.INodeSnapshotProvider snapshotProvider)
        {
            _rootNodePk = container.Resolve<IDriverContextInfo>().RootNodePk;
            _contextAllocator = contextAllocator;
            _unisonNodeTypeResolver = unisonNodeTypeResolver;
            _behaviourProcessor = behaviourProcessor;
            _managers = managers;
            _activatedNodes = new Dictionary<int, NodeContext>();
            _unisonDataContextFactory = unisonDataContextFactory;
            _container = container;

            // A restart asked for through the requestor reaches subscribers as RestartRequested
            // with this activator as sender, and nothing happens if there are no subscribers.
            nodeRestartRequestor.RestartAction = (nodePk, minVersion) => { RestartRequested?.Invoke(this, new RestartRequestedEventArgs(nodePk, minVersion)); };

        }

        /// <summary>
        /// Marks an uninitialised node as initialised: it copies the event config from the
        /// template, then saves Init to the database and to the in-memory node. If no matching row
        /// with Init false exists, node.Init is left as it was, so TryActivate keeps returning
        /// false until a reload brings in a node with Init set.
        /// </summary>
        private void InitNodeCheck(NodeEssence node)
        {
            // Not init - so call init
            if (node.Init)
            {
                return;
            }
            using (var context = _unisonDataContextFactory.NewContext())
            {
                var dbNode = context.Nodes.Where(n => n.IsDeleted == false && n.Pk == node.Pk && n.Init == false).FirstOrDefault();
                if (dbNode == null)
                {
                    return;
                }
                try
                {
                    // Apply event config from template and mark as initialised
                    dbNode.SetNodeEventConfigFromTemplate(context);
                    dbNode.Init = true;
                    context.SaveChanges();
                    // The in-memory flag is set only after SaveChanges succeeds. On an exception
                    // the error is logged and the node stays uninitialised, so activation is
                    // retried later.
                    node.Init = true;
                }
                catch (Exception ex)
                {
                    DebugTools.DebugLog(DebugLevel.Error, "InitNode error: " + ex.Message);
                }
            }
        }

        public bool TryActivate<TNodeType>(NodeEssence node)
        {
            // A node that is already active returns true with no further work, so repeated calls
            // are cheap.
            if (_activatedNodes.ContainsKey(node.Pk))
            {
                return true;
            }

            NodeContext nodeContext = null;
            try
            {
                var nodeType = _unisonNodeTypeResolver.ResolveTypeFromKey(node.NodeTypePk);

                foreach (var manager in _managers)
                {
                    // Each manager gets up to 30 seconds (30 * 1000 ms) to reach node.Version. The
                    // first manager that falls behind stops the activation, and the caller retries
                    // later.
                    if (!manager.WaitForVersion(node.Version, 30 * 1000))
                    {
                        SupervisorLog.Info("Activating " + node.TreePath + ":  waiting on managers to load data [" + manager.GetType().Name + "] - current version: " + manager.ManagerVersion + ", target version: " + node.Version, nameof(TryActivate));
                        return false;
                    }
                }

                // Behaviour registration runs only for the driver's root node.
                if (node.Pk == _rootNodePk)
                {
                    _behaviourProcessor.CheckAndRegister(nodeType);
                }

                // Node init check
                InitNodeCheck(node);
                // Wait until init
                if (!node.Init)
                {
                    // Returns false without allocating, so an uninitialised node leaves no context
                    // behind.
                    return false;
                }

                _contextAllocator.Allocate(node);
                // Allocate must come first, because For looks up the context that Allocate
                // created.
                nodeContext = (NodeContext)_contextAllocator.For(node);

                // A lifetime handler is optional, and node types without one go straight to
                // handler registration.
                if (_container.IsRegistered<ILifetimeHandler<TNodeType>>())
                {
                    var lifetimeHandler = _container.Resolve<ILifetimeHandler<TNodeType>>();
                    try
                    {
                        if (!lifetimeHandler.Start(nodeContext))
                        {
                            SupervisorLog.Warning( "Start returned false for Node Pk <" + node.Pk + "> - will retry", nameof(TryActivate));
                            return false;
                        }

                        // The handler is stored only after Start succeeds, so Deactivate calls
                        // Stop only for handlers that started.
                        nodeContext.LifetimeHandler = lifetimeHandler;
                    }
                    catch (NotImplementedException)
                    {
                        // This occurs if merged into another handler
                    }
                }

                foreach (var manager in _managers)
                {
                    // The tasks are attached to the context so that both Deactivate and the
                    // failure path below can dispose them.
                    var tasks = manager.RegisterHandler<TNodeType>(node);

                    foreach (var task in tasks)
                    {
                        nodeContext.AddHandlerTask(task);
                    }
                }

                // Recording happens last, so a node whose activation threw partway through is
                // never counted as active.
                _activatedNodes.Add(node.Pk, nodeContext);
                return true;
            }
            catch (Exception ex)
            {
                // nodeContext is non-null only if the failure came after allocation. In that case
                // the tasks added so far are disposed and the context is released before the
                // caller retries.
                if (nodeContext != null)
                {
                    foreach (var t in nodeContext.Tasks)
                    {
                        t.Dispose();
                    }

                    _contextAllocator.Deallocate(nodeContext.Node.Pk);
                }
                SupervisorLog.Warning( "Start failed for Node Pk <" + node.Pk + "> - will retry", ex, nameof(TryActivate));
                return false;
            }
        }

        public event EventHandler<RestartRequestedEventArgs> RestartRequested;

        public void Deactivate(int nodePk)
        {
            // An unknown pk is ignored.
            if (!_activatedNodes.TryGetValue(nodePk, out var nodeContext))
            {
                return;
            }

            // The context is fetched again through the allocator. If the allocator has none, the
            // cleanup is skipped but the pk is still removed below.
            var context = (NodeContext)_contextAllocator.For(new NodeIdentifier(nodePk));
            if (context != null)
            {
                // Handler tasks are disposed before the lifetime handler's Stop runs.
                foreach (var t in context.Tasks)
                {
                    t.Dispose();
                }

                if (nodeContext.LifetimeHandler != null)
                {
                    try
                    {
                        nodeContext.LifetimeHandler.Stop(nodeContext);
                    }
                    catch (NotImplementedException)
                    {
                        // This occurs if merged into another handler
                    }
                    catch (Exception ex)
                    {
                        SupervisorLog.Warning(string.Format("Failed to stop Node {0} cleanly", nodePk), ex, nameof(Deactivate));
                    }
                }

                _contextAllocator.Deallocate(context.Node.Pk);
            }
            _activatedNodes.Remove(nodePk);
        }

        /// <summary>
        /// A null list deactivates every active node. Each active pk is checked against the whole
        /// list, so the cost grows with the active count times the list length.
        /// </summary>
        public void DeactivateAllBut(IEnumerable<NodeEssence> nodes)
        {
            // Remove any activated node that is not in the given list
            foreach (var nodePk in _activatedNodes.Where(n => nodes == null || nodes.All(a => a.Pk != n.Key)).Select(n => n.Key).ToList())
            {
                Deactivate(nodePk);
            }
        }
    }
}
