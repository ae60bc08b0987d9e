/*
 * Declares a datastore entity that holds a single settable LastVersion value.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface ISubscriber_DbState : IDatastoreEntity
    {
        long LastVersion { get; set; }
    }
}
