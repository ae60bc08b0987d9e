namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Identification of a node.
    /// </summary>
    internal class NodeIdentifier : INodeIdentifier
    {
        /// <summary>
        /// Gets the pk of the node.
        /// </summary>
        public int Pk { get; }

        /// <summary>
        /// Initializes a new instance of <see cref="NodeIdentifier"/>. 
        /// </summary>
        /// <param name="pk">Pk of the node.</param>
        public NodeIdentifier(int pk)
        {
            // The pk is fixed at construction and has no setter, so an identifier always refers to
            // the same node.
            Pk = pk;
        }
    }
}
