using System;
using System.Collections.Generic;
using Solrovia.Unison.Driver.Core;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Inline form of an update handler; the two delegates match the Synchronize and Update methods
    /// of IUpdateHandler.
    /// </summary>
    public interface IUpdateHandlerFunctions<T>
    {
        /// <summary>
        /// Called once on driver startup with all existing data and every new change during the driver runtime
        /// </summary>
        Func<INodeContext,IEnumerable<T>, bool> Synchronize { get; set; }
        /// <summary>
        /// Called when a change occurs occurs after Synchronize has been called.
        /// </summary>

        Func<INodeContext, ChangeSet<T>, bool> Update { get; set; }
    }
}
