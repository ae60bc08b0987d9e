/*
 * Links an operator group to a graphic with an optional priority.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IOperatorGroupGraphic : IDatastoreEntity
    {
        int? Priority { get; set; }
    }
}
