using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Solrovia.Unison.Driver.Node.Snapshot
{
  /// <summary>
  /// Lists the nodes of type T on the way from the source node up to the snapshot root, nearest
  /// first, deleted ones left out; the walk is re-run on each enumeration and stops at a parent
  /// outside the snapshot.
  /// </summary>
  internal class NodeAncestorWalker<T> : IEnumerable<UnisonNode<T>>
  {
    [NotNull] private readonly INodeSnapshot _snapshot;
    private readonly UnisonNode _sourceNode;
    private readonly bool _includeSourceNode;

    internal NodeAncestorWalker([NotNull] INodeSnapshot snapshot, UnisonNode sourceNode, bool includeSourceNode)
    {
      _snapshot = snapshot;
      _sourceNode = sourceNode;
      _includeSourceNode = includeSourceNode;
    }

    public IEnumerator<UnisonNode<T>> GetEnumerator()
    {
      var node = _includeSourceNode ? _sourceNode : Parent(_sourceNode);
      while (node != null)
      {
        var typed = node.CastOrCloneTo<T>();
        if (typed != null && !node.IsDeleted) yield return typed;
        node = Parent(node);
      }
    }

    private UnisonNode Parent(UnisonNode node)
    {
      return node?.Parent == null ? null : _snapshot.WithId(node.Parent);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
