using System;
using System.Collections.Generic;
using Solrovia.Unison.Driver.Schedules;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.AccessControl.Manager
{
    /// <summary>
    /// Class that determines how updates should be process for the component change handler task.
    /// </summary>
    internal class AccessControlChangeHandler<TNode> : IAccessControlChangeHandler<TNode>, IAccessControlChangeHandlerFunctions
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="implementation">The action to call to allocate functions.</param>
        public AccessControlChangeHandler(Action<IAccessControlChangeHandlerFunctions> implementation)
        {
            // Set defaults.
            ((IAccessControlChangeHandlerFunctions)this).Synchronize = (nc, c) => throw new NotImplementedException();
            ((IAccessControlChangeHandlerFunctions)this).Update = (nc, c) => throw new NotImplementedException();

            // Allow the client code to specify the functions
            implementation(this);
        }

        /// <summary>
        /// Function that determines how the driver will synchronize the entire list.
        /// </summary>
        Func<INodeContext, IEnumerable<AccessControlChange>, bool> IAccessControlChangeHandlerFunctions.Synchronize { get; set; }

        /// <summary>
        /// Function that determines how the driver will perform an incremental update.
        /// </summary>
        Func<INodeContext, AccessControlChangeSet, bool> IAccessControlChangeHandlerFunctions.Update { get; set; }

        /// <summary>
        /// Trigger a complete synchronization (All state and components are replaced with the latest values). Based on the <see cref="IAccessControlChangeHandlerFunctions.Synchronize"/> function.
        /// </summary>
        /// <param name="nc">The node context to use when performing the update task.</param>
        /// <param name="list">The latest list of component changes.</param>
        /// <returns>True if the synchronization update was successful, otherwise false.</returns>
        public bool Synchronize(INodeContext nc, IEnumerable<AccessControlChange> list) => ((IAccessControlChangeHandlerFunctions)this).Synchronize(nc, list);

        /// <summary>
        /// Trigger an incremental update based on the <see cref="IAccessControlChangeHandlerFunctions.Update"/> function.
        /// </summary>
        /// <param name="nc">The node context to use when performing the update task.</param>
        /// <param name="changeSet">The latest set of component changes.</param>
        /// <returns>True if the incremental update was successful, otherwise false.</returns>
        public bool Update(INodeContext nc, AccessControlChangeSet changeSet) => ((IAccessControlChangeHandlerFunctions)this).Update(nc, changeSet);
    }
}
