namespace Solrovia.Unison.Driver.Lifetime
{
    /// <summary>
    /// Interface for a lifetime handler.
    /// Provider of Start and Stop customisation APIs to manage the instantiation of components
    /// inside nodes of the tree.
    /// The start and stop methods are called when a given device decomposition filters
    /// pass and fails their testing
    /// </summary>
    public interface ILifetimeHandler
    {
        /// <summary>
        /// Start event (node is enabled or becomes active - is Online)
        /// </summary>
        bool Start(INodeContext nc);

        /// <summary>
        /// Stop event (node is disabled or becomes in-active - is Offline)
        /// </summary>
        bool Stop(INodeContext nc);
    }
}

namespace Solrovia.Unison.Driver.Lifetime
{
    /// <summary>
    /// A lifetime handler for nodes of type TNode.
    /// </summary>
    public interface ILifetimeHandler<TNode> : ILifetimeHandler
    {
    }
}
