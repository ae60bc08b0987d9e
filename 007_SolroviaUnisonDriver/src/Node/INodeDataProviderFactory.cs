namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Builder of a NodeDataProvider based on any node as long as it's properly registered
    /// with the driver.    Warning it is perhaps not a great idea to call this from a reader context rather than a command
    /// handler or task context.
    /// </summary>
    public interface INodeDataProviderFactory
    {
        /// <summary>
        /// Builds a provider for data attached to a single node.
        /// </summary>
        INodeDataProvider For(INodeIdentifier node);
    }
}
