/*
 * Wraps a node that already exists so that it can be staged again under a given parent, either
 * with its own property data or with replacement data. Both paths end in NodeStage.StageNode,
 * which receives the existing node along with the data.
 */
namespace Solrovia.Unison.Driver.Node.Generate
{
    internal class ExistingNodeStager<T> : IExistingNodeStager<T>, INodeStager
    {
        private readonly NodeStage _stage;
        private readonly IStagedNode _parent;
        private readonly UnisonNode<T> _node;

        internal ExistingNodeStager(NodeStage stage, IStagedNode parent, UnisonNode<T> existingNode)
        {
            _stage = stage;
            _parent = parent;
            _node = existingNode;
        }

        public T PropertyData
        {
            get { return _node.PropertyData; }
        }

        /// <summary>
        /// Passes the node's current PropertyData, so the staged result keeps the existing
        /// configuration unchanged.
        /// </summary>
        public IStagedNode Stage()
        {
            // Updates / colocates the existing node
            return Stage(_node.PropertyData);
        }

        public IStagedNode Stage(object newPropertyData)
        {
            // Updates / colocates the existing node
            return _stage.StageNode(_parent, newPropertyData, _node);
        }
    }
}
