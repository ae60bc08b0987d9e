/*
 * Holds the nodes under a root node, keyed by Pk; a node counts as under the root when its
 * TreePath starts with the root's TreePath. A snapshot is built either from a root and a node
 * list, or by merging newer node versions into a copy of another snapshot. Its version is the
 * larger of the base version and the highest node version. Callers can get the changes since a
 * version, typed views, sibling and ancestor walks, and branches rooted at a descendant. Branches
 * are cached per root Pk.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Solrovia.Unison.Common.Difference;
using Solrovia.Unison.Common.Logger;

namespace Solrovia.Unison.Driver.Node.Snapshot
{
  /// <summary>
  ///   Immutable internal node tree
  /// </summary>
  internal class NodeSnapshot : INodeSnapshot
  {
    [NotNull] private readonly UnisonNode _root;
    /// <summary>
    /// Each node is stored under its own Pk, so the set holds one node per Pk.
    /// </summary>
    [NotNull] private readonly Dictionary<int, UnisonNode> _nodes;

    [NotNull]
    private readonly ConcurrentDictionary<int, NodeSnapshot> _cachedBranches = new ConcurrentDictionary<int, NodeSnapshot>();

    [NotNull] private readonly UnisonNodeViewRepository _views;

    public NodeSnapshot([NotNull] UnisonNode rootNode, [NotNull] IEnumerable<UnisonNode> nodes, long version)
    {
      _root = rootNode;
      // Prune off any nodes that are not children of the root node
      _nodes = nodes.Where(n => n.TreePath.StartsWith(rootNode.TreePath))
                    .ToDictionary(n => n.Pk, n => n);

      // Adding the root when the list lacks its Pk means the set always holds a node, so the Max
      // in CalculateVersion never runs over an empty sequence.
      if (!_nodes.ContainsKey(_root.Pk)) _nodes.Add(_root.Pk, _root);

      _views = new UnisonNodeViewRepository(_nodes.Values);

      Version = CalculateVersion(version);
    }

    public NodeSnapshot([NotNull] NodeSnapshot source, [NotNull] IEnumerable<UnisonNode> updatedNodes)
    {
      var updates = updatedNodes as IList<UnisonNode> ?? updatedNodes.ToList();
      // An update whose Pk matches the old root becomes the new root; otherwise the source root is
      // kept.
      _root = updates.FirstOrDefault(n => n.Pk == source.Root.Pk) ?? source.Root;
      // The dictionary is copied, so merging leaves the source snapshot's node set as it was.
      _nodes = new Dictionary<int, UnisonNode>(source._nodes);

      MergeNodes(updates);

      _views = new UnisonNodeViewRepository(_nodes.Values);

      Version = CalculateVersion(source.Version);
    }

    private void MergeNodes([NotNull] IEnumerable<UnisonNode> unisonNodes)
    {
      foreach (var unisonNode in unisonNodes)
      {
        // Nodes outside the root's subtree are skipped, matching the filter in the first
        // constructor.
        if (!unisonNode.TreePath.StartsWith(_root.TreePath)) continue;
        if (_nodes.TryGetValue(unisonNode.Pk, out var existingNode))
        {
          // if node version is same or newer there is no need to update.
          if (existingNode.Version >= unisonNode.Version) continue;
          // The old entry must be removed first because Dictionary.Add throws on an existing key.
          _nodes.Remove(unisonNode.Pk);
        }

        _nodes.Add(unisonNode.Pk, unisonNode);
      }
    }

    private long CalculateVersion(long sourceVersion)
    {
      // For example, a base version of 10 with node versions 4, 12 and 7 gives 12; if every node
      // is at 10 or below, the result stays 10.
      return Math.Max(sourceVersion, _nodes.Values.Max(f => f.Version));
    }

    public UnisonNode Root => _root;

    public long Version { get; }

    /// <summary>
    /// Neither constructor sets this; BranchFrom copies it from the parent snapshot.
    /// </summary>
    internal IDictionary<int, long> ServerDatabaseVersions { get; set; }

    public NodeChangeSet ChangesSinceVersion(long originalVersion)
    {
      // The change set carries the later of the two versions, so a caller that is already up to
      // date gets its own version back with no changes.
      var changeSet = new NodeChangeSet(Math.Max(originalVersion, Version));
      if (originalVersion >= Version)
      {
        return changeSet;
      }

      foreach (var unisonNode in _nodes.Values.Where(n => n.Version > originalVersion).ToList())
      {
        NodeChangeType operation;

        // Deletion is checked first, so a node created and deleted after originalVersion counts as
        // Deleted; with originalVersion 5, a live node with CreateVersion 6 is Added.
        if (unisonNode.IsDeleted) operation = NodeChangeType.Deleted;
        else if (unisonNode.CreateVersion > originalVersion) operation = NodeChangeType.Added;
        else operation = NodeChangeType.Updated;

        changeSet.Add(new NodeChange(unisonNode, operation));
      }

      return changeSet;
    }

    public INodeSnapshot BranchFrom(INodeIdentifier newRoot)
    {
      if (newRoot == null) return null;
      // The cache is checked before the existence check, and only branches that were built get
      // cached, so an unknown Pk logs a warning on every call.
      if (_cachedBranches.TryGetValue(newRoot.Pk, out var branch))
      {
        return branch;
      }
      if (!_nodes.TryGetValue(newRoot.Pk, out var rootNode))
      {
        SupervisorLog.Warning($"Node with Key <{newRoot.Pk}> does not exist in current snapshot - pruned snapshot will be empty", nameof(BranchFrom));
        return null;
      }

      var prunedItems = _nodes.Values.ToList().Where(n => n.TreePath.StartsWith(rootNode.TreePath)).ToList();
      var snapshot = new NodeSnapshot(rootNode, prunedItems, Version);
      // The dictionary reference is shared, so changes to its contents appear in both snapshots.
      snapshot.ServerDatabaseVersions = ServerDatabaseVersions;

      // If another thread cached the same Pk first, TryAdd keeps that entry, but this call still
      // returns its own new instance.
      _cachedBranches.TryAdd(rootNode.Pk, snapshot);

      return snapshot;
    }

    public IEnumerable<UnisonNode<T>> SiblingsWithType<T>(INodeIdentifier sourceNode, bool includeSourceNode = false)
    {
      // WithId returns null for an unknown Pk, and that null is passed to the walker as the source
      // node.
      return new NodeSiblingWalker<T>(this, WithId(sourceNode), includeSourceNode);
    }

    public IEnumerable<UnisonNode<T>> AncestorsWithType<T>(INodeIdentifier sourceNode, bool includeSourceNode = false)
    {
      return new NodeAncestorWalker<T>(this, WithId(sourceNode), includeSourceNode);
    }

    public IUnisonNodeView<T> WithType<T>(bool includeDeleted = false)
    {
      return _views.Get<T>(includeDeleted);
    }

    public UnisonNode WithId([NotNull] INodeIdentifier nodeIdentifier)
    {
      // A missing Pk leaves node at its default of null, which is returned.
      _nodes.TryGetValue(nodeIdentifier.Pk, out var node);
      return node;
    }

    public Difference Diff(INodeSnapshot comparee)
    {
      var difference = new Difference(this, comparee);

      // Only Version is compared, so equal versions give a Difference with no variances.
      if (Version != comparee.Version)
      {
        difference.AddVariance(new Variance()
                               {
                                 LeftHandSideValue = Version,
                                 RighHandSideValue = comparee.Version,
                                 PropertyName = nameof(Version),
                               });
      }

      return difference;
    }

    public Difference Diff(object comparee)
    {
      // Anything that is not an INodeSnapshot, including null, yields null instead of a
      // Difference.
      return comparee is INodeSnapshot snapshot ? Diff(snapshot) : null;
    }

    public IEnumerator<UnisonNode> GetEnumerator()
    {
      return _nodes.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _nodes.Values.GetEnumerator();
    }
  }
}
