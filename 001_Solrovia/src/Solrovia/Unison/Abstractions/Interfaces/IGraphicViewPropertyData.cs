/*
 * Property value of a graphic view, a settable string with a read-only nullable integer form.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IGraphicViewPropertyData : IDatastoreEntity
    {
        string Value { get; set; }

        int? IntValue { get; }
    }
}
