/*
 * Adds a settable Name to the datastore entity.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
public interface INamedEntity : IDatastoreEntity
{
        string Name { get; set; }
}
}
