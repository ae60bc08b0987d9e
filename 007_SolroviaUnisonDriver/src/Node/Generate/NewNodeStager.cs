namespace Solrovia.Unison.Driver.Node.Generate
{
    /// <summary>
    /// An NodeStager for a new node that does not yet exist, allows creation of a new staged node
    /// to aggregate into the Staged Node hierarchy.
    /// </summary>
    internal class NewNodeStager : INodeStager
    {
        private NodeStage _stage;
        private IStagedNode _parent;
        internal NewNodeStager(NodeStage stage, IStagedNode parent)
        {
            _stage = stage;
            _parent = parent;
        }

        /// <summary>
        /// Each call stages another new child under the same parent; repeated calls do not reuse
        /// one.
        /// </summary>
        public IStagedNode Stage(object newPropertyData)
        {
            return _stage.StageNode(_parent, newPropertyData);
        }
    }
}
