/*
 * Failover entry for an area of responsibility, ordered by an integer Priority.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IAreaOfResponsibilityFailover : IDatastoreEntity
    {
        int Priority { get; set; }
    }
}
