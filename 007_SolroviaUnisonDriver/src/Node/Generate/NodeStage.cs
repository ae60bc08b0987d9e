using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Driver.Node.Generate
{
    /// <summary>
    /// The NodeStage represents the current staged structure for the Node.
    /// The Accessor will be presented with the 'Start' of the staged nodes, and can navigate
    /// to the other nodes in the structure to change properties, insert new nodes and delete any staged
    /// nodes.
    /// </summary>
    internal class NodeStage
    {
        private readonly IUnisonNodeViewRepository _existingNodes;
        private readonly List<IStagedNode> _nodes = new List<IStagedNode>();
        private readonly Dictionary<IStagedNode, GenerationNodeDetail> _nodeDetails = new Dictionary<IStagedNode, GenerationNodeDetail>();

        /// <summary>
        /// The start of the staged nodes, this is the same as the node we initiated generate on, and
        /// is the top level node where all child nodes can be found (and created/updated/removed as
        /// required).
        /// </summary>
        public IStagedNode Root { get; private set; }

        internal NodeStage(
            IUnisonNodeViewRepository existingNodes,
            UnisonNode root,
            object propertyData = null)
        {
            _existingNodes = existingNodes;

            if (propertyData == null)
                propertyData = root.PropertyData;

            var details = new GenerationNodeDetail(null, propertyData, root);

            // The root is always an existing node with no parent detail.
            Root = new ExistingStagedNode(this, _existingNodes, null, details);
            _nodes.Add(Root);
            _nodeDetails.Add(Root, details);
        }

        public IEnumerable<GenerationNodeDetail> ToGenerationNodeDetails()
        {
            // The root is always included, in the order the dictionary yields them.
            return _nodeDetails.Values;
        }

        public INodeStager GetStager(IStagedNode parent)
        {
            return new NewNodeStager(this, parent);
        }

        public IExistingNodeStager<T> GetStager<T>(IStagedNode parent, UnisonNode<T> existingNode)
        {
            return new ExistingNodeStager<T>(this, parent, existingNode);
        }

        public IStagedNode StageNode(IStagedNode parent, object newConfiguration)
        {
            return CreateStagedNode(parent, newConfiguration, null);
        }

        public IStagedNode StageNode(IStagedNode parent, object newConfiguration, UnisonNode existingNode)
        {
            // creating a new node
            if (existingNode == null)
            {
                return CreateStagedNode(parent, newConfiguration, null);
            }

            // setting up an existing node, maybe for a second time (due to bwd+fwd links between parent/child)
            var existing = _nodes.FirstOrDefault(n =>
                n.Parent == parent && n.NodeDetail.IsNew == false && n.NodeDetail.Pk == existingNode.Pk);
            if (existing != null)
            {
                // A repeat stage replaces the configuration but keeps other edits already made to
                // the detail.
                existing.NodeDetail.Configuration = newConfiguration;
                return existing;
            }

            // an existing node with it's parent has not been configured yet
            return CreateStagedNode(parent, newConfiguration, existingNode);
        }

        private IStagedNode CreateStagedNode(IStagedNode parent, object newConfiguration, UnisonNode existingNode)
        {
            // The parent must already be staged here; the dictionary indexer throws otherwise.
            var details = new GenerationNodeDetail(_nodeDetails[parent], newConfiguration, existingNode);
            var node = existingNode == null
                ? (IStagedNode) new NewStagedNode(this, parent, details)
                : new ExistingStagedNode(this, _existingNodes, parent, details);
            
            _nodes.Add(node);
            _nodeDetails.Add(node, details);
            return node;
        }

        public IEnumerable<IStagedNode> FindStagedNodes<T>(IStagedNode parent)
        {
            // Only direct children are matched, by the runtime type of their configuration.
            return _nodes.Where(n => n.Parent == parent && n.NodeDetail.Configuration is T);
        }

        public IEnumerable<IStagedNode> FindStagedNodes<T>(IStagedNode parent, Func<T, bool> predicate)
        {
            return _nodes.Where(n => n.Parent == parent && n.NodeDetail.Configuration is T
                                                        && predicate((T) n.NodeDetail.Configuration));
        }
    }
}
