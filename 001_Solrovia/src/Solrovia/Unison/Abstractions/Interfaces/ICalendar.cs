/*
 * Named calendar with an IsDefault switch.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
public interface ICalendar : INamedEntity
{
        bool IsDefault { get; set; }
}
}
