/*
 * Named alarm type. It sets priority, recycle mode, enabled state and the three automatic step
 * switches, with an optional reserved ID.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IAlarmType : INamedEntity
    {
        string Description { get; set; }

        string Instruction { get; set; }

        bool Enabled { get; set; }

        AlarmRecycleMode RecycleMode { get; set; }

        int? ReservedID { get; set; }

        int Priority { get; set; }
        bool AutoAck { get; set; }
        bool AutoReset { get; set; }
        bool AutoClose { get; set; }
        /// <summary>
        /// AutoGraphic uses its own mode enum rather than a plain on/off switch.
        /// </summary>
        AutoGraphicMode AutoGraphic { get; set; }
        /// <summary>
        /// The four nullable colors match the stages new, acknowledged, resettable and closable.
        /// </summary>
        int? NewColor { get; set; }
        int? AcknowledgedColor { get; set; }
        int? ResettableColor { get; set; }
        int? ClosableColor { get; set; }
    }
}
