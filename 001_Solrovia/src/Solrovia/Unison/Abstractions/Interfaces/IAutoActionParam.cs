/*
 * Holds one string parameter value of an automatic action.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IAutoActionParam : IDatastoreEntity
    {
        string Value { get; set; }
    }
}
