namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Child node type that may be created by hand under a parent node type.
    /// </summary>
    public interface IManualNodeType : IDatastoreEntity
    {
    }
}
