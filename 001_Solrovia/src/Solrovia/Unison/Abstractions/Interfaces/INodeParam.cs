/*
 * Holds one string parameter value of a node.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface INodeParam : IDatastoreEntity
    {
        string Value { get; set; }
    }
}
