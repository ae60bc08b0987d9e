namespace Solrovia.Unison.Common.Schema
{
    using Abstractions.Enums;

    /// <summary>
    /// Defines how a Driver Status Event References a NodeType Property
    /// </summary>
    public interface IStatusLinkDecoration
    {
        /// <summary>
        /// Define the alarm type that should be generated when this status event is logged
        /// </summary>
        GlobalAlarmType? Alarm { get; set; }

        /// <summary>
        /// Define the when this status event should trigger a node status log
        /// If false and an alarm has been set, the act of setting this event false will clear the alarm
        /// </summary>
        bool Log { get; set; }
    }
}
