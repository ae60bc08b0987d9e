using System.Collections.Generic;
using System.Linq;
using Autofac;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.Version;

namespace Solrovia.Unison.Driver.AccessControl.Manager
{
    /// <summary>
    /// Represents a task that will deal with synchronizing an entire node tree with responding to incremental changes in state for access control.
    /// </summary>
    /// <typeparam name="TNodeType">The node type that will perform handling of change to the component status.</typeparam>
    internal class AccessControlChangeHandlerTask<TNodeType>
        : BaseChangeHandlerTask<TNodeType, int> 
    {
        // Instance Variables
        private readonly AccessControlManager _manager;

        // Channel names
        private static readonly string _loggerChannelName = "Driver.AccessControl AccessControlChangeHandlerTask<" + typeof(TNodeType).Name + ">";

        /// <summary>
        /// Internal constructor.
        /// </summary>
        /// <param name="manager">The manager that is registering the task.</param>
        /// <param name="version">The existing version (that is specified as this task's version is cached).</param>
        /// <param name="contextAllocator">The context allocator that is used to allocate node context's used for update events to the change handler.</param>
        /// <param name="container">The container to use to allocate new handlers.</param>
        /// <param name="logger">The logger to used to log events.</param>
        /// <param name="handler">The handler code instance that the change handler task can use.</param>
        public AccessControlChangeHandlerTask(AccessControlManager manager, IVersion version, INodeContextProvider contextAllocator, ILifetimeScope container, IDriverLogger logger, IDriverLevelCodeHandler handler)
            : base(version, logger.GetChannel(_loggerChannelName), handler, container, contextAllocator)
        {
            // Record the instance variables.
            _manager = manager;

            // Set the on start action
            OnStartAction = InitializeHandlerTask;
        }

        /// <summary>
        /// Loads the current state for this handler task (we can't load the state of the task in the constructor because we don't know when the <see cref="AccessControlManager"/> might change the latest version for the component/domain).
        /// </summary>
        private void InitializeHandlerTask()
        {            
            // Runs when the task starts rather than in the constructor, so the domain version and
            // per-database-node versions are read at that moment and not as they stood when the
            // task was built.
            CurrentVersion.IntializeServerVersions(DomainVersion, DatabaseVersions);
        }
        
        /// <summary>
        /// Gets the current local version of the task.
        /// </summary>
        public override long TaskVersion => CurrentVersion.Version;

        /// <summary>
        /// Gets the current domain level version of the task.
        /// </summary>
        protected override long ManagerVersion => _manager.ManagerVersion;

        /// <summary>
        /// Gets the domain level version of the tasks. Each domain instance needs to synchronize its state with the database so that it can pick up changes made via other instances running.
        /// </summary>
        protected override long DomainVersion => _manager.AccessControlMap.Version;

        /// <summary>
        /// Gets a versions associated with each domains on each database node.
        /// </summary>
        protected override IDictionary<int, long> DatabaseVersions => _manager.AccessControlMap.DatabaseVersions;

        /// <summary>
        /// For the specified node context, get the latest set of changes and pass it to the change context for each database node that appears in the list of changes.
        /// </summary>
        /// <param name="nc">The current node that is selected for update.</param>
        /// <param name="newVersion">The new version that should be used to update the change context with once all the changes have been send to the change context.</param>
        protected override bool ProcessChanges(INodeContext nc, ref long newVersion) => ProcessAndCacheChanges<IAccessControlChangeHandler<TNodeType>, AccessControlChange, AccessControlChangeSet>(nc, ref newVersion);
        
        /// <summary>
        /// Get list of database changes for the component associated with the current task.
        /// </summary>
        /// <param name="newVersion">The latest version of the changes returned.</param>
        /// <returns>List of changes associated with the current network.</returns>
        protected override IEnumerable<int> GetSynchronizeList(ref long newVersion)
        {
            // A start version of zero requests every change for this tree path, which is what a
            // full resynchronization needs rather than only the changes since the last version.
            AccessControlChangeSet list = _manager.GetChanges(0, TreePath);
            // The set's own version is handed back through the ref parameter so the base task
            // records exactly the version this list was taken at; a later incremental update then
            // starts from it.
            newVersion = list.Version;
            // Only the change data values are returned, so a full resynchronization receives the
            // integer payloads and not the change records around them.
            return list.Select(c => c.ChangeData);
        }

        /// <summary>
        /// Get changes for the current component for the task that are found on a database node.
        /// </summary>
        /// <param name="fromVersion">The last version of the changes retrieved.</param>
        /// <param name="newVersion">The new version of the changes retrieved.</param>
        /// <returns>Set of state changes.</returns>
        protected override ChangeSet<int> GetChanges(long fromVersion, ref long newVersion)
        {
            // The fromVersion passed in is expected to be the version recorded by the previous
            // synchronize or update, so only changes after it are fetched.
            AccessControlChangeSet list = _manager.GetChanges(fromVersion, TreePath);
            // Copied out before returning so the stored version moves forward together with the
            // changes just read; leaving it unchanged would make the next call fetch the same
            // changes again.
            newVersion = list.Version;

            // The AccessControlChangeSet is returned as the ChangeSet<int> the base task expects,
            // with its version and changes in the same object.
            return list;
        }
    }
}
