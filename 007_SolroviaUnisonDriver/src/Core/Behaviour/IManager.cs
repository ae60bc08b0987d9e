using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Common.Tasks;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    /// <summary>
    /// Interface of the Manager task that manages
    /// creation/activation/deactivation of handler tasks- these handler tasks 
    /// wraps each Handler instance provided with a task context ( so they can be conditionally canceled
    /// when a device goes inactive ( OR in the future can be bound to distrubute the processing of different devices to differnet threads etc)
    /// </summary>
    internal interface IManager : IDatabaseChangeSubscription, ITask
    {
        /// <summary>
        /// Increases as the manager processes database versions.
        /// </summary>
        long ManagerVersion { get; }

        /// <summary>
        /// Blocks until ManagerVersion reaches minimumVersion; a false return means the timeout
        /// elapsed first.
        /// </summary>
        bool WaitForVersion(long minimumVersion, int timeoutInMilliseconds);

        /// <summary>
        /// Creates one handler task per registered handler of the node type for the given node.
        /// </summary>
        IEnumerable<IHandlerTask> RegisterHandler<TNodeType>(INodeEssence node);
    }
}
