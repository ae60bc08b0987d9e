/*
 * Gives a name to one integer event value.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IEventValueDesc : INamedEntity
    {
        int Value { get; set; }
    }
}
