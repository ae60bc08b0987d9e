/*
 * Runs a node's registered change handler whenever the manager's versions move past what this task
 * has processed. Each work cycle checks the versions, then resolves the node's context. On the
 * first run it synchronizes from a snapshot branch; after that it replays the change set since the
 * task version. The handler is resolved from a fresh lifetime scope each time. The task version
 * advances only after success, and a deleted root node ends the cycle as done without advancing
 * it.
 */
namespace Solrovia.Unison.Driver.Node.Manager
{
    using System.Collections.Generic;
    using System.Linq;
    using Autofac;
    using Solrovia.Unison.Common.Logger;
    using Solrovia.Unison.Driver.Core;
    using Solrovia.Unison.Driver.Core.Version;
    using Solrovia.Unison.Driver.Core.Behaviour;

    internal class NodeChangeHandlerTask<TNodeType> : BaseHandlerTask
    {
        /// <summary>
        /// The field is static per closed generic type, so each TNodeType gets its own channel name
        /// built from the type's Name.
        /// </summary>
        private static readonly string _loggerChannelName = "Driver.Node " + "NodeChangeHandlerTask<" + typeof(TNodeType).Name + ">";
        private readonly INodeIdentifier _nodeIdentifier;
        private readonly NodeManager _manager;
        private readonly INodeContextProvider _nodeContextAllocator;

        public NodeChangeHandlerTask(NodeManager manager, INodeIdentifier node, IVersion version, ILifetimeScope container, IDriverLogger logger, IDriverLevelCodeHandler driverCodeHandler)
            : base(version, logger.GetChannel(_loggerChannelName), driverCodeHandler, container)
        {
            _nodeIdentifier = node;
            _manager = manager;
            _nodeContextAllocator = container.Resolve<INodeContextProvider>();
            // These are hooked into the base task as its start action and its work action.
            OnStartAction = InitializeHandlerTask;
            OnWorkAction = TaskHandler;
        }

        private void InitializeHandlerTask()
        {
            // Seeds the stored version state with the manager's node version and server versions
            // before any work cycle runs.
            CurrentVersion.IntializeServerVersions(_manager.NodeVersion, _manager.GetServerVersions());
        }

        private bool TaskHandler()
        {
            var currentServerVersion = _manager.ManagerVersion;
            var currentNodeVersion = _manager.NodeVersion;
            // The versions are captured before processing, so a success records the values that
            // were current when this cycle began, even if the manager moves on in the meantime.
            IDictionary<int, long> serverVersions = _manager.GetServerVersions();

            if (!CurrentVersion.RequiresProcessing(currentNodeVersion, currentServerVersion))
            {
                // No changes required.
                return true;
            }

            INodeContext nc = _nodeContextAllocator.For(_nodeIdentifier);
            // A null context means the node is not in this kernel instance. Returning false marks
            // the cycle as unsuccessful and leaves the versions unchanged.
            if (nc == null)
            {
                // Not in the kernel instance
                return false;
            }

            bool success;
            bool rootNodeWasDeleted;
            success = ProcessChanges(nc, out rootNodeWasDeleted);

            // We can quit processing altogether if nothing could be done due to the current node being deleted.
            // (yes, that does sound strange, but it can happen if nodes are pasted onto themselves - the node gets deleted).

            if (rootNodeWasDeleted) return true;

            if (success)
            {
                // Runs only when the cycle succeeded and the root was not deleted; any failure
                // leaves the version as it was, so the same work is attempted again.
                CurrentVersion.Update(currentNodeVersion, currentServerVersion, serverVersions);
            }

            return success;
        }

        private bool ProcessChanges(INodeContext nc, out bool rootNodeWasDeleted)
        {
            rootNodeWasDeleted = false;

            // If this is the first load, perform it from "synchronize" the method.
            bool success;
            // Once synchronized, only the changes newer than TaskVersion are replayed.
            if (CurrentVersion.IsSynchronized)
            {
                success = ProcessUpdate(nc, TaskVersion, ref rootNodeWasDeleted);
            }
            else
            {
                success = ProcessSynchronize(nc, ref rootNodeWasDeleted);
            }
            return success;

        }

        private bool ProcessSynchronize(INodeContext nc, ref bool rootNodeWasDeleted)
        {
            // This is the result on the error path: an exception other than
            // NotImplementedException is logged and the cycle fails.
            const bool success = false;

            try
            {
                var returnBranch = GetSynchronizeList();
                rootNodeWasDeleted = returnBranch.Root.IsDeleted;

                if (rootNodeWasDeleted) return false;

                using (var scope = BeginLifetimeScope(nc))
                {
                    INodeChangeHandler<TNodeType> changeHandlerMethod = scope.Resolve<INodeChangeHandler<TNodeType>>();
                    return HandleSynchronize(changeHandlerMethod, nc, returnBranch);
                }
            }
            catch (System.NotImplementedException)
            {
                // If NotImplementedException comes out of the synchronize path, the task falls
                // back to an update that replays every change from version 0.
                return ProcessUpdate(nc, 0, ref rootNodeWasDeleted);
            }
            catch (System.Exception ex)
            {
                this.LogChannel.Error("NodeChangeHandler (node pk: " + _nodeIdentifier.Pk + ") - Sync error", ex);
            }
            return success;
        }

        private INodeSnapshot GetSynchronizeList()
        {
            var nodeSnapshots = _manager.GetFor(_nodeIdentifier);
            return nodeSnapshots;
        }

        protected bool HandleSynchronize(INodeChangeHandler<TNodeType> handler, INodeContext nc, INodeSnapshot snapShot)
        {
            return DriverCodeHandler.HandleAndIgnoreNotImplementedException(() => handler.Synchronize(nc, snapShot), "Synchronize");
        }

        private bool ProcessUpdate(INodeContext nc, long fromVersion, ref bool rootNodeWasDeleted)
        {
            const bool success = false;
            try
            {
                var returnValue = GetChanges(fromVersion);
                // The root counts as deleted only if the change set contains an entry with this
                // node's Pk that is flagged IsDeleted.
                rootNodeWasDeleted = returnValue.FirstOrDefault(n => n.Node.Pk == _nodeIdentifier.Pk && n.Node.IsDeleted) != null;
                if (rootNodeWasDeleted) return false;

                using (var scope = BeginLifetimeScope(nc))
                {
                    var changeHandlerMethod = scope.Resolve<INodeChangeHandler<TNodeType>>();
                    return HandleUpdate(changeHandlerMethod, nc, returnValue);
                }
            }
            catch (System.Exception ex)
            {
                LogChannel.Error(string.Format("NodeChangeHandler (node pk: {0}) - Update error", _nodeIdentifier.Pk), ex);
            }
            return success;
        }

        private NodeChangeSet GetChanges(long fromVersion)
        {
            LogChannel.Debug(string.Format("NodeChangeHandlerTask - Getting changes for Version:{0}", fromVersion));
            return _manager.ChangesSinceVersion(_nodeIdentifier, fromVersion);
        }

        protected bool HandleUpdate(INodeChangeHandler<TNodeType> handler, INodeContext nc, NodeChangeSet changes)
        {
            // An empty change set counts as success without calling the handler; otherwise the
            // handler's Update runs through the driver code handler.
            return changes.Count <= 0 || DriverCodeHandler.Handle(() => handler.Update(nc, changes), "Update", true);
        }

    }
}
