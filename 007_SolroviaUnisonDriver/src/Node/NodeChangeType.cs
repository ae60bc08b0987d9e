namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Descriptor for the type of change to a node that has occurred
    /// </summary>
    public enum NodeChangeType
    {
        /// <summary>
        /// None means the node did not change.
        /// </summary>
        None,
        Added,
        Updated,
        Deleted
    }
}
