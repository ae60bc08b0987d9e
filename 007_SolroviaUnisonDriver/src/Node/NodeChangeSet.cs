using System.Collections;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// One node that changed, with the kind of change.
    /// </summary>
    public class NodeChange
    {
        internal NodeChange(UnisonNode node, NodeChangeType changeType)
        {
            Node = node;
            ChangeType = changeType;
        }

        public UnisonNode Node { get; }
        public NodeChangeType ChangeType { get; }
    }

    /// <summary>
    /// The nodes changed up to Version, the version to pass back as the next starting point.
    /// </summary>
    public class NodeChangeSet : IReadOnlyList<NodeChange>
    {
        private readonly List<NodeChange> _changes = new List<NodeChange>();

        internal NodeChangeSet(long version)
        {
            Version = version;
        }

        public long Version { get; }

        internal void Add(NodeChange change)
        {
            _changes.Add(change);
        }

        public int Count => _changes.Count;

        public NodeChange this[int index] => _changes[index];

        public IEnumerator<NodeChange> GetEnumerator() => _changes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _changes.GetEnumerator();
    }
}
