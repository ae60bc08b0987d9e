/*
 * Carries only the schedule type name that a relation refers to.
 */
namespace Solrovia.Unison.Common.Schema.Decoration
{
    internal class ScheduleRelationDecoration : IScheduleRelationDecoration
    {
        public string ScheduleTypeName { get; set; }
    }
}
