/*
 * Marks with IsResponsible whether an operator is responsible in an area.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IAreaOfResponsibilityOperator : IDatastoreEntity
    {
        bool IsResponsible { get; set; }
    }
}
