/*
 * Named filter of an area of responsibility with an integer RowId.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IAreaOfResponsibilityFilter : INamedEntity
    {
        int RowId { get; set; }
    }
}
