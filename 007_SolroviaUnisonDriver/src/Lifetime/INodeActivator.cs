using System;
using System.Collections.Generic;
using Solrovia.Unison.Driver.Core;

namespace Solrovia.Unison.Driver.Lifetime
{
    /// <summary>
    /// Starts and stops handler tasks for nodes as they become active or inactive.
    /// </summary>
    interface INodeActivator
    {
        /// <summary>
        /// A false return means the node was not activated.
        /// </summary>
        bool TryActivate<TNodeType>(NodeEssence node);
        void Deactivate(int nodePk);
        /// <summary>
        /// Deactivates every active node not in the list; an empty list deactivates all of them.
        /// </summary>
        void DeactivateAllBut(IEnumerable<NodeEssence> nodes);

        /// <summary>
        /// Called when any NodeActivator wishes to request a restart of itself.     This allows unison lifetime
        /// managers to notify who requires a restart.   Monitors running nodactivators need to be aware that during restarts,
        /// the underlying data might change (be deactivated or destroyed) during the restart so any subsequent requests to affect that node directly should 
        /// be ignored while the restart continues on those instances.
        /// </summary>
        event EventHandler<RestartRequestedEventArgs> RestartRequested;
    }
}
