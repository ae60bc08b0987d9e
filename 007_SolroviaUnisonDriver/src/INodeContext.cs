namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Provides a place to store state for a given managed node
    /// </summary>
    public interface INodeContext : INodeIdentifier
    {
        /// <summary>
        /// Per-node state store keyed by string; values are untyped, so readers must cast to the
        /// type the writer stored.
        /// </summary>
        object this[string key] { get; set; }
    }
}
