/*
 * Named cause with a description and a cause type.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface ICause : INamedEntity
    {
        string Description { get; set; }

        CauseType Type { get; set; }
    }
}
