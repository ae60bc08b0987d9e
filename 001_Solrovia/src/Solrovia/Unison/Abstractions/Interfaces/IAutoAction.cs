/*
 * Named automatic action with a trigger code, a delay in seconds, flags, a priority and a
 * confirmation switch.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IAutoAction : INamedEntity
    {
        ActionTriggerCode TriggerCode { get; set; }

        int DelaySeconds { get; set; }

        ActionFlags ActionFlags { get; set; }

        int Priority { get; set; }

        bool RequireConfirmation { get; set; }
    }
}
