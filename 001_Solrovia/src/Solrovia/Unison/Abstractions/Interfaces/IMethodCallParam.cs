/*
 * Holds one string parameter value of a method call.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IMethodCallParam : IDatastoreEntity
    {
        string Value { get; set; }
    }
}
