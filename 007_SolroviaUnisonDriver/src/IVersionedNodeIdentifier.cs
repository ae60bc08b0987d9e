namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Identifies a node along with its version in the database for control of lifetime activation/deactivation
    /// </summary>
    public interface IVersionedNodeIdentifier : INodeIdentifier
    {
        /// <summary>
        /// Database version of the node; a higher value means a newer state, so activation can wait
        /// for a minimum version.
        /// </summary>
        long Version { get; }
    }
}
