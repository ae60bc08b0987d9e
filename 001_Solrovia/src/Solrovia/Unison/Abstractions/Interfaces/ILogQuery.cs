/*
 * Named log query tied to a view, with an interval type and day count, a date range, XML data, a
 * source type and a source name.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;
    using Solrovia.Unison.Abstractions.Enums;

    public interface ILogQuery : INamedEntity
    {
        Guid ViewID { get; set; }

        IntervalType IntervalType { get; set; }

        int IntervalDays { get; set; }

        DateTime DateFrom { get; set; }

        DateTime DateUntil { get; set; }

        string XmlData { get; set; }
        LogQuerySourceType SourceType { get; set; }
        string SourceName { get; set; }
    }
}
