using Solrovia.Unison.Common.Tasks;
using System;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    /// <summary>
    /// General Handler Task Type
    /// </summary>    
    internal interface IHandlerTask : ITask, IDisposable
    {
        /// <summary>
        /// Node the task's handler runs against.
        /// </summary>
        INodeIdentifier Node { get; }
        /// <summary>
        /// Tree path of that node, as recorded when the task was created.
        /// </summary>
        string TreePath { get; }

        /// <summary>
        /// Version the task was created at; compare with ManagerVersion to find stale tasks.
        /// </summary>
        long TaskVersion { get; }

        /// <summary>
        /// This will be set when the first handler is activated for a node.   This will only occur for all node handlers when the node is
        /// brought up from inactive state.
        /// </summary>
        void SetActivation();

        /// <summary>
        /// Raised when the task is disposed, for example when its node goes inactive, so owners can
        /// drop references.
        /// </summary>
        event EventHandler Disposing;
    }
}
