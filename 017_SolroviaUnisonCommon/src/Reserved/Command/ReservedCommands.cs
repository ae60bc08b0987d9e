using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.Reserved.Command
{
    /// <summary>
    /// Marks a command of the reserved driver schema; links to it are resolved there.
    /// </summary>
    public interface IGlobalCommand
    {
    }

    /// <summary>
    /// Exclusive groups of the reserved commands (negative, so they never meet a driver's own ids).
    /// </summary>
    public enum DisarmCategory
    {
        CustomAction = -1,
        System = -2,
        CardWizard = -3,
        Transient = -4,
        /// <summary>
        /// Any new member must also be negative to stay clear of driver ids.
        /// </summary>
        ExpressionManagement = -8
    }

    /// <summary>
    /// Commands without properties carry no arguments; the type alone names the command.
    /// </summary>
    public class RestartDriver : IGlobalCommand
    {
    }

    public class GetEventStatus : IGlobalCommand
    {
    }

    /// <summary>
    /// The alarm is filled from the method call, not from a parameter.
    /// </summary>
    public abstract class NotifyAlarmCommandBase : IGlobalCommand
    {
        public int AlarmPk { get; set; }
    }

    public class NotifyAlarmAck : NotifyAlarmCommandBase
    {
    }

    public class NotifyAlarmReset : NotifyAlarmCommandBase
    {
    }

    public class NodeCreateRequest : IGlobalCommand
    {
        public int NodeTypePk { get; set; }
    }

    public class DisarmCustom : IGlobalCommand
    {
        /// <summary>
        /// Null until set; nothing here creates the list.
        /// </summary>
        public List<int> EventPkList { get; set; }
        public DateTime? UntilDate { get; set; }
    }

    public class Arm : IGlobalCommand
    {
    }

    public class SystemDisarm : IGlobalCommand
    {
    }

    public class SystemArm : IGlobalCommand
    {
    }

    public class GetBlockStatus : IGlobalCommand
    {
    }

    public class CardWizard : IGlobalCommand
    {
        public string CardNumber { get; set; }
        public string SystemNumber { get; set; }
        public string VersionNumber { get; set; }
        public string MiscNumber { get; set; }
    }

    public class ArmArea : IGlobalCommand
    {
    }

    public class DisarmArea : IGlobalCommand
    {
    }

    public class ActivateExpression : IGlobalCommand
    {
    }

    public class DeactivateExpression : IGlobalCommand
    {
    }

    public class DisarmDefault : IGlobalCommand
    {
        public DateTime? UntilDate { get; set; }
    }

    public class DisarmAll : IGlobalCommand
    {
        public DateTime? UntilDate { get; set; }
    }

    public class GetNodeInfoText : IGlobalCommand
    {
    }

    public class EncodeCard : IGlobalCommand
    {
        public string Card { get; set; }
        public string User { get; set; }
        public string UserDataFields { get; set; }
        public bool AutoEject { get; set; }
    }

    public class EventAlarmChangeRequest : IGlobalCommand
    {
        public Dictionary<int, int> Dictionary { get; set; }
    }

    public class ManageAlarms : IGlobalCommand
    {
        /// <summary>
        /// Null until set; nothing here creates the list.
        /// </summary>
        public List<int> EventPkList { get; set; }
        /// <summary>
        /// Nothing here keeps these flags exclusive, so several may be true at once.
        /// </summary>
        public bool Reset { get; set; }
        public bool Close { get; set; }
        public bool DeAcknowledge { get; set; }
        public bool Acknowledge { get; set; }
        public bool Forced { get; set; }
    }
}
