/*
 * Same two members as IDtoFormat but a separate covariant interface, so a type may implement
 * either or both.
 */
namespace Solrovia.Unison.Model.Interfaces
{
    public interface IDtoJsonFormat<out T>
    {
        bool IsDtoObject { get; }
        T GetDtoObject();
    }
}
