namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Node essence is the 'skeleton' of a node, it provides no customised configuration data.
    /// It is used to track the graph of the node containment tree in an as lightweight way as possible for
    /// lifetime control etc
    /// </summary>
    internal interface INodeEssence : IVersionedNodeIdentifier
    {
        /// <summary>
        /// Path of the node in the containment tree, used to place it in the graph without loading
        /// its configuration.
        /// </summary>
        string TreePath { get; }
        /// <summary>
        /// Disabled or deleted nodes are the ones lifetime control keeps inactive.
        /// </summary>
        bool Enabled { get; }
        bool IsDeleted { get; }
    }
}
