namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Link of a tag to a node.
    /// </summary>
    public interface INodeTag : IDatastoreEntity
    {
    }
}
