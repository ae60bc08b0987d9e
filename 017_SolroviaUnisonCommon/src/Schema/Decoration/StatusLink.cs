using System;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    /// <summary>
    /// Ties a status property of a node type to an optional alarm and an event-log flag.
    /// </summary>
    public class StatusLink : IStatusLinkDecoration
    {
        /// <summary>
        /// Gets the type of node that this status link is associated with
        /// </summary>
        public Type NodeType { get; internal set; }

        /// <summary>
        /// Gets the property of the node that is this status link describes
        /// </summary>
        /// <remarks>
        /// This may be an inherited property (e.g. IStateNode.UnlockedStatus)
        /// </remarks>
        public PropertyInfo StatusPropertyInfo { get; internal set; }

        /// <summary>
        /// The alarm that should be raised when a change in the link status value occurs
        /// </summary>
        public GlobalAlarmType? Alarm { get; set; }

        /// <summary>
        /// Indicates whether to log an event when the link status value changes
        /// </summary>
        public bool Log { get; set; }

        /// <summary>
        /// Throws NullReferenceException if NodeType or StatusPropertyInfo has not been set.
        /// </summary>
        public override string ToString()
        {
            return NodeType.FullName + ":" + StatusPropertyInfo.Name;
        }
    }
}
