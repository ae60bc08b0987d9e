/*
 * Named action on a graphic object. It uses its own trigger code enum and has flags, delay and
 * confirmation, but no priority.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IGraphicObjectAction : INamedEntity
    {
        GraphicActionTriggerCode TriggerCode { get; set; }

        ActionFlags ActionFlags { get; set; }

        int DelaySeconds { get; set; }

        bool RequireConfirmation { get; set; }
    }
}
