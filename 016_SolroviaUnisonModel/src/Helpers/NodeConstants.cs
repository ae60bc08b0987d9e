using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Model.Helpers
{
    /// <summary>
    /// Node type categories as stored in NodeType.Category, for comparisons in queries.
    /// </summary>
    public static class NodeCategory
    {
        /// <summary>
        /// Access schedules are nodes of the reserved schedule type, which the driver registers as
        /// program time tables.
        /// </summary>
        public const int AccessSchedule = (int)NodeTypeCategory.ProgramTimeTable;
    }

    /// <summary>
    /// Values of Node.NodeFlags, for comparisons in queries.
    /// </summary>
    public static class NodeFlags
    {
        /// <summary>
        /// A node the system made and keeps: it may be neither edited nor deleted.
        /// </summary>
        public const int System = (int)(Abstractions.Enums.NodeFlags.NoEdit | Abstractions.Enums.NodeFlags.NoDelete);
    }
}
