/*
 * Gives a read-only, versioned view of a node graph that can be enumerated as UnisonNodes and
 * diffed against another snapshot, with lookups by identity, type, siblings and ancestors.
 */
using System.Collections.Generic;
using Solrovia.Unison.Common.Difference;

namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Read only view of the node graph at a given version
    /// </summary>
    public interface INodeSnapshot : IEnumerable<UnisonNode>, IDiffable<INodeSnapshot>, IDiffable
    {
        UnisonNode Root { get; }
        long Version { get; }

        UnisonNode WithId(INodeIdentifier nodeIdentifier);
        IUnisonNodeView<T> WithType<T>(bool includeDeleted = false);
        IEnumerable<UnisonNode<T>> SiblingsWithType<T>(INodeIdentifier sourceNode, bool includeSourceNode = false);
        IEnumerable<UnisonNode<T>> AncestorsWithType<T>(INodeIdentifier sourceNode, bool includeSourceNode = false);
        /// <summary>
        /// Produces a NodeChangeSet describing changes after the given earlier version.
        /// </summary>
        NodeChangeSet ChangesSinceVersion(long originalVersion);
        /// <summary>
        /// Returns a snapshot rooted at the given node instead of Root.
        /// </summary>
        INodeSnapshot BranchFrom(INodeIdentifier newRoot);
    }
}
