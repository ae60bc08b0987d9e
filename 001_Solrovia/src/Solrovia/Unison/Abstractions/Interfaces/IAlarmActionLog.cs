/*
 * Log record of an alarm action. It copies the action's trigger code, flags, priority and
 * execution date, and pairs the node and method keys with their names.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;
    using Solrovia.Unison.Abstractions.Enums;

    public interface IAlarmActionLog : IDatabaseEntity
    {
        string Name { get; set; }

        int NodePK { get; set; }

        string NodeName { get; set; }

        int MethodPK { get; set; }

        string MethodName { get; set; }

        ActionTriggerCode TriggerCode { get; set; }

        ActionFlags ActionFlags { get; set; }

        DateTime? ExecutedDate { get; set; }

        int Priority { get; set; }

        DateTime LogDate { get; set; }

        long Version { get; }
    }
}
