/*
 * Device server with an IsDefault switch and a timeout in seconds.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IDeviceServer : IDatastoreEntity
    {
        bool IsDefault { get; set; }

        int TimeoutSeconds { get; set; }
    }
}
