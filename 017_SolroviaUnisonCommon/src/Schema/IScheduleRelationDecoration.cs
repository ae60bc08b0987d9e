namespace Solrovia.Unison.Common.Schema
{
    /// <summary>
    /// Interface ScheduleRelationDecoration
    /// </summary>
    public interface IScheduleRelationDecoration
    {
        /// <summary>
        /// Gets the name of the schedule type.
        /// </summary>
        /// <value>The name of the schedule type.</value>
        string ScheduleTypeName { get; }
    }
}
