/*
 * Named day type with a weekday ID and a designer group string.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
public interface IDayType : INamedEntity
{
        int WeekDayID { get; set; }

        string DesignerGroup { get; set; }
}
}
