/*
 * Area of responsibility with a catch-all switch and a required operator count.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IAreaOfResponsibility : IDatastoreEntity
    {
        bool IsCatchAll { get; set; }
        int RequiredOperators { get; set; }
    }
}
