namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Provider of a facade on the underlying node graph snapshot for the purposes
    /// of reading nodes (not changing them)
    /// </summary>
    public interface INodeSnapshotProvider
    {
        /// <summary>
        /// Get returns the whole managed graph; GetFor branches it at one node.
        /// </summary>
        INodeSnapshot Get();
        INodeSnapshot GetFor(INodeIdentifier node);
        INodeSnapshot GetFor(int nodePk);
    }
}
