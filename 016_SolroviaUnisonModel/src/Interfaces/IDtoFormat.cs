/*
 * Lets an object say whether it is a DTO and return one; out makes T covariant.
 */
namespace Solrovia.Unison.Model.Interfaces
{
    public interface IDtoFormat<out T>
    {
        bool IsDtoObject { get; }
        T GetDtoObject();
    }
}
