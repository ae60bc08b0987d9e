/*
 * Root of the schedule fluent writer; its two properties open the detail and level sections.
 */
namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface IScheduleSchemaWriter
    {
        IScheduleDetailWriter Details { get; }

        IScheduleLevelWriter Levels { get; }
    }
}
