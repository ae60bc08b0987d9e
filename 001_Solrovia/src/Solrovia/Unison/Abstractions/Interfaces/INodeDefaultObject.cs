namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Default graphic view of a node.
    /// </summary>
    public interface INodeDefaultObject : IDatastoreEntity
    {
    }
}
