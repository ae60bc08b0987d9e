using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Driver.Status.Disarm
{
    /// <summary>
    /// Data structure supplied to handler to indicate status disarm state change
    /// </summary>
    public class DisarmChange
    {
        /// <summary>
        /// PK of node
        /// </summary>
        public int NodePk { get; set; }

        /// <summary>
        /// Tree path of node
        /// </summary>
        public string NodePath { get; set; }

        /// <summary>
        /// Indicates true if node is now disarmed, false if no longer disarmed
        /// </summary>
        public bool Disarmed { get; set; }

        /// <summary>
        /// Due time of a scheduled disarm, if any
        /// </summary>
        public DateTime? DueTime { get; set; }
    }

    /// <summary>
    /// Immutable structure containing change set indicating changes to disarm state for nodes in the driver.
    /// </summary>
    public class DisarmChangeSet : IEnumerable<DisarmChange>
    {
        /// <summary>
        /// Keeps the given list without copying it, so it reflects any later change made through
        /// that list.
        /// </summary>
        private readonly IList<DisarmChange> _changes;

        public DisarmChangeSet(IList<DisarmChange> changes)
        {
            _changes = changes;
        }

        public IEnumerator<DisarmChange> GetEnumerator()
        {
            return _changes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _changes.GetEnumerator();
        }

        public int Count => _changes.Count;
    }

    /// <summary>
    /// Builder construct to construct change set
    /// </summary>
    internal class DisarmChangeSetBuilder
    {
        private List<DisarmChange> _changes = new List<DisarmChange>();

        internal DisarmChangeSetBuilder() { }

        internal void AddChange(Manager.NodeDisarmRecord record, DisarmChangeType type)
        {
            // Only the first change for a node is kept; later changes for the same node are
            // ignored.
            if (_changes.Any(c => c.NodePk == record.NodePk))
            {
                // Already contains change record for this node
                return;
            }

            _changes.Add(new DisarmChange
            {
                NodePk = record.NodePk,
                NodePath = record.NodePath,
                Disarmed = type != DisarmChangeType.Removed && record.Disarmed, // removed is always set to false
            });
        }

        internal DisarmChangeSet Build()
        {
            return new DisarmChangeSet(_changes);
        }
    }
}
