using System;
using System.Collections.Generic;
using Solrovia.Unison.Driver.Schedules;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.AccessControl.Manager
{
    /// <summary>
    /// Contains the functions that are called when the change component handler task is changed as part of the synchronization process of the task.
    /// </summary>
    internal class AccessControlChangeHandlerFunctions : IAccessControlChangeHandlerFunctions
    {
        /// <summary>
        /// Function that determines how the driver will synchronize the entire list.
        /// </summary>
        public Func<INodeContext, IEnumerable<AccessControlChange>, bool> Synchronize { get; set; }

        /// <summary>
        /// Function that determines how the driver will perform an incremental update.
        /// </summary>
        public Func<INodeContext, AccessControlChangeSet, bool> Update { get; set; }
    }
}
