/*
 * Area of responsibility member carrying an int FilterRowIdFlags, the same as the filter alarm
 * type link.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IAreaOfResponsibilityMember : IDatastoreEntity
    {
        int FilterRowIdFlags { get; set; }
    }
}
