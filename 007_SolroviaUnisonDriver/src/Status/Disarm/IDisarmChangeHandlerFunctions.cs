using System;

namespace Solrovia.Unison.Driver.Status.Disarm
{
    /// <summary>
    /// Holds the disarm update as a settable callback, as an alternative to implementing
    /// IDisarmChangeHandler.
    /// </summary>
    public interface IDisarmChangeHandlerFunctions
    {
        /// <summary>
        /// A callback set by <strong>behaviour code</strong> to update the behaviours of a node due to a change in the disarm set
        /// </summary>
        Func<INodeContext, DisarmChangeSet, bool> Update { get; set; }
    }

    /// <summary>
    /// Contravariant in TNode, so a handler written for a base node type can serve derived types.
    /// </summary>
    public interface IDisarmChangeHandler<in TNode> : IHandler<TNode>
    {
        /// <summary>
        /// Update the behaviours on a node accordingly after an DisarmChangeSet for such a node
        /// </summary>
        /// <param name="nc">The node context</param>
        /// <param name="changeSet">The disarm change set</param>
        bool Update(INodeContext nc, DisarmChangeSet changeSet);
    }
}
