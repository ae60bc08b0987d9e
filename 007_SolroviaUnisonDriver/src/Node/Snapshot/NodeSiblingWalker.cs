/*
 * Lists the nodes of type T that share the source node's parent, with or without the source
 * itself. It does this by filtering the snapshot's typed view in the constructor. The filtering
 * runs only when the walker is enumerated.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Solrovia.Unison.Driver.Node.Snapshot
{
  internal class NodeSiblingWalker<T> : IEnumerable<UnisonNode<T>>
  {
    [NotNull] private IQueryable<UnisonNode<T>> _siblings;

    internal NodeSiblingWalker([NotNull] INodeSnapshot snapshot, [NotNull] UnisonNode sourceNode, bool includeSourceNode)
    {
      _siblings = snapshot.WithType<T>()
                  .Where(n => sourceNode.Parent.Matches(n.Parent));

      if (!includeSourceNode)
      {
        // The source is excluded by matching its Pk, not by object identity.
        _siblings = _siblings.Where(n => n.Pk != sourceNode.Pk);
      }
    }

    public IEnumerator<UnisonNode<T>> GetEnumerator()
    {
      return _siblings.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _siblings.GetEnumerator();
    }
  }
}
