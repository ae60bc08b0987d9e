using System;

namespace Solrovia.Unison.Driver.Lifetime
{
    /// <summary>
    /// Internal interface for the inline definition/implementation of a lifetime handler
    /// </summary>
    public interface ILifetimeHandlerFunctions
    {
        /// <summary>
        /// Called when a INodeIdentifier is enabled or become Online
        /// </summary>
        Func<INodeContext, bool> Start { get; set; }
        
        /// <summary>
        /// Called when a INodeIdentifier is disabled or become Offline
        /// </summary>
        Func<INodeContext, bool> Stop { get; set; }
    }
}
