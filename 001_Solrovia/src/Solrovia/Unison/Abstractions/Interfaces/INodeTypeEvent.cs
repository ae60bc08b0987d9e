namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Link of an event to a node type.
    /// </summary>
    public interface INodeTypeEvent : IDatastoreEntity
    {
    }
}
