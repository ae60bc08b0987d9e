namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Provides INodeContext objects for use by node behaviour components
    /// </summary>
    public interface INodeContextProvider
    {
        /// <summary>
        /// Returns the context for the given node, so state written through one call can be read
        /// back through another for the same Pk.
        /// </summary>
        INodeContext For(INodeIdentifier nodeId);
    }
}
