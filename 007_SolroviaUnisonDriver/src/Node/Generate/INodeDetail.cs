namespace Solrovia.Unison.Driver.Node.Generate
{
    /// <summary>
    /// Description of a new node configuration during a pre-creation event
    /// </summary>
    public interface INodeDetail : INodeIdentifier, IEditableUnisonNodeDetail
    {
        /// <summary>
        /// The generated default configuration object as returned to UI for display in a new node property page
        /// </summary>
        object Configuration { get; set; }     
        /// <summary>
        /// Whether or not this node description is of a new node object
        /// </summary>
        bool IsNew { get; }
        /// <summary>
        /// Whether or not the node should be active.
        /// </summary>
        bool Enabled { get; set; }
    }
}
