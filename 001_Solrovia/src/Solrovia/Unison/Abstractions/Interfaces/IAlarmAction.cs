/*
 * Named action attached to an alarm. It has the same trigger, delay, flags, priority and
 * confirmation fields as IAutoAction, plus a nullable ExecutedDate and the AutoActionPK key of an
 * automatic action.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;
    using Solrovia.Unison.Abstractions.Enums;

    public interface IAlarmAction : INamedEntity
    {
        ActionTriggerCode TriggerCode { get; set; }

        int DelaySeconds { get; set; }

        ActionFlags ActionFlags { get; set; }

        DateTime? ExecutedDate { get; set; }

        int Priority { get; set; }

        int AutoActionPK { get; set; }

        bool RequireConfirmation { get; set; }
    }
}
