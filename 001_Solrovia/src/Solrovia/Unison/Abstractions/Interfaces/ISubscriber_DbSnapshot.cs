/*
 * Declares a database entity pairing a settable sync version with a read-only version.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface ISubscriber_DbSnapshot : IDatabaseEntity
    {
        long SyncVersion { get; set; }
        long Version { get; }
    }
}
