/*
 * Holds one string parameter value of a graphic object action.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
public interface IGraphicObjectActionParam : IDatastoreEntity
{
        string Value { get; set; }
}
}
