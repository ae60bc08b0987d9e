using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Node.Snapshot;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Loading
{
    /// <summary>
    /// Loads the nodes below a root node (by tree path) from the database: all of them, or those
    /// whose node, parameter, relation or reference rows changed after a version, and turns them
    /// into UnisonNodes. Deleted nodes are loaded too, so changes can report them.
    /// </summary>
    internal class UnisonNodeLoader : IUnisonNodeLoader
    {
        private readonly IUnisonDataContextFactory _dbFactory;
        private readonly UnisonNodeCreator _nodeCreator;
        private readonly ILogChannel _logChannel;

        public UnisonNodeLoader(IUnisonDataContextFactory unisonDataContextFactory, UnisonNodeCreator unisonNodeCreator, IDriverLogger logger)
        {
            _dbFactory = unisonDataContextFactory;
            _nodeCreator = unisonNodeCreator;
            _logChannel = logger.GetChannel("Driver.Loading");
        }

        public IEnumerable<UnisonNode> LoadNodes(int rootNodePk, long startVersion)
        {
            using (var context = _dbFactory.NewContext())
            {
                return LoadChangedNodes(context, GetRootTreePath(context, rootNodePk), startVersion);
            }
        }

        public NodeSnapshot LoadNodes(int rootNodePk, NodeSnapshot headSnapshot)
        {
            return InternalLoadNodes(rootNodePk, headSnapshot.Version, headSnapshot);
        }

        public NodeSnapshot LoadNodes(int rootNodePk)
        {
            return InternalLoadNodes(rootNodePk, 0, null);
        }

        protected virtual NodeSnapshot InternalLoadNodes(int rootNodePk, long startVersion, NodeSnapshot headSnapshot)
        {
            using (var context = _dbFactory.NewContext())
            {
                return InternalLoadNodes(context, rootNodePk, startVersion, headSnapshot);
            }
        }

        /// <summary>
        /// With a head snapshot the changed nodes are merged into a copy of it; without one a new
        /// snapshot is built, which needs the root node to load.
        /// </summary>
        protected NodeSnapshot InternalLoadNodes(IUnisonDataContext context, int rootNodePk, long startVersion, NodeSnapshot headSnapshot)
        {
            var nodes = LoadChangedNodes(context, GetRootTreePath(context, rootNodePk), startVersion);

            NodeSnapshot snapshot;
            if (headSnapshot != null)
            {
                snapshot = new NodeSnapshot(headSnapshot, nodes);
            }
            else
            {
                var root = nodes.FirstOrDefault(n => n.Pk == rootNodePk)
                           ?? throw new InvalidOperationException($"Root node {rootNodePk} could not be loaded");
                snapshot = new NodeSnapshot(root, nodes, startVersion);
            }

            // Every database server is recorded as read up to the snapshot version.
            snapshot.ServerDatabaseVersions = context.DatabaseServers.Where(s => !s.IsDeleted)
                                                     .Select(s => s.Pk)
                                                     .ToList()
                                                     .ToDictionary(pk => pk, pk => snapshot.Version);
            return snapshot;
        }

        private static string GetRootTreePath(IUnisonDataContext context, int rootNodePk)
        {
            return context.Nodes.Where(n => n.Pk == rootNodePk).Select(n => n.TreePath).FirstOrDefault()
                   ?? throw new InvalidOperationException($"Root node {rootNodePk} does not exist");
        }

        /// <summary>
        /// Nodes that fail to create (e.g. of an unknown node type) are left out.
        /// </summary>
        private List<UnisonNode> LoadChangedNodes(IUnisonDataContext context, string rootTreePath, long startVersion)
        {
            var branch = context.Nodes.Where(n => n.TreePath.StartsWith(rootTreePath));
            var changedPks = branch.Where(n => n.Version > startVersion).Select(n => n.Pk)
                .Union(from p in context.NodeParams join n in branch on p.Node_fk equals n.Pk where p.Version > startVersion select n.Pk)
                .Union(from r in context.NodeRelations join n in branch on r.OwnerNodeFk equals n.Pk where r.Version > startVersion select n.Pk)
                .Union(from r in context.NodeReferences join n in branch on r.OwnerNode_fk equals n.Pk where r.Version > startVersion select n.Pk);
            var changed = branch.Where(n => changedPks.Contains(n.Pk));

            var dbNodes = changed.ToList();
            var nodeParams = (from p in context.NodeParams join n in changed on p.Node_fk equals n.Pk select p).ToList().ToLookup(p => p.Node_fk);
            var nodeRelations = (from r in context.NodeRelations join n in changed on r.OwnerNodeFk equals n.Pk select r).ToList().ToLookup(r => r.OwnerNodeFk);
            var nodeReferences = (from r in context.NodeReferences join n in changed on r.OwnerNode_fk equals n.Pk select r).ToList().ToLookup(r => r.OwnerNode_fk);

            _logChannel.Debug($"Loaded {dbNodes.Count} nodes changed after version {startVersion}");

            return dbNodes.Select(n => _nodeCreator.CreateNode(n, nodeParams[n.Pk].ToList(), nodeRelations[n.Pk].ToList(), nodeReferences[n.Pk].ToList()))
                          .Where(n => n != null)
                          .ToList();
        }
    }
}
