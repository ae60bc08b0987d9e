/*
 * Device failover entry with a priority, an automatic fail-back switch and an enabled switch.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IDeviceFailover : IDatastoreEntity
    {
        int Priority { get; set; }

        bool AutoFailBack { get; set; }

        bool Enabled { get; set; }
    }
}
