using System.Collections.Generic;
using Solrovia.Unison.Driver.Core;

namespace Solrovia.Unison.Driver
{

    /// <summary>
    /// Interface for a change handler.    
    /// Provider of configuration data for any components of an instantiated node to use to configure their behaviour.  Multiple UpdateHandlers can exist for a node.   Accepts a single domain
    /// concept datagram type - used as the condition to trigger updates 
    /// </summary>
    /// <typeparam name="TChangeType">The type of the domain concept change state data</typeparam>
    public interface IUpdateHandler<TNode, TChangeType, TChangesetType> : IHandler<TNode>
    {
        /// <summary>
        /// Receives the full data set once; a false return reports that synchronisation failed.
        /// </summary>
        bool Synchronize(INodeContext nc, IEnumerable<TChangeType> allData);
        /// <summary>
        /// Receives only the changes made after Synchronize; a false return reports failure.
        /// </summary>
        bool Update(INodeContext nc, TChangesetType changeSet);
    }

    /// <summary>
    /// Non node type enforcing version of IUpdateHandler
    /// </summary>
    /// <typeparam name="TChangeType"></typeparam>
    public interface IUpdateHandler<TChangeType>
    {
        /// <summary>
        /// Same contract as the node-typed version, but with the change set fixed to ChangeSet of
        /// the data type.
        /// </summary>
        bool Synchronize(INodeContext nc, IEnumerable<TChangeType> allData);
        /// <summary>
        /// Called only after Synchronize has been called for the same context.
        /// </summary>
        bool Update(INodeContext nc, ChangeSet<TChangeType> changeSet);
        
    }

    /// <summary>
    /// Node type enforcing version of IUpdateHandler&lt;TChangeType&gt;.
    /// </summary>
    public interface IUpdateHandler<TNode, TChangeType> : IHandler<TNode>, IUpdateHandler<TChangeType>
    {
    }
}
