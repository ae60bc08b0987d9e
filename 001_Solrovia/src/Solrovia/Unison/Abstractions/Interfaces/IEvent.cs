/*
 * Named event with an integer global type, ID, default value, flags, designer group and mode
 * priority.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IEvent : INamedEntity
    {
        int EventGlobalType { get; set; }

        int EventID { get; set; }

        int DefaultValue { get; set; }

        EventFlags EventFlags { get; set; }

        string DesignerGroup { get; set; }

        int ModePriority { get; set; }
    }
}
