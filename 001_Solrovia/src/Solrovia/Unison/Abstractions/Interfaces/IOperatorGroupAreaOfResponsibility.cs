/*
 * Sets how an operator group uses an area of responsibility: availability, default state and
 * transfer permissions.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IOperatorGroupAreaOfResponsibility : IDatastoreEntity
    {
        AreaOfResponsibilityAvailability Availability { get; set; }

        AreaOfResponsibilityState DefaultState { get; set; }

        AreaOfResponsibilityTransferPermissions TransferPermissions { get; set; }
    }
}
