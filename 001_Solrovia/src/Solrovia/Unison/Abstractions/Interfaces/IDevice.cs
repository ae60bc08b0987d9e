/*
 * Device settings: debug level and file output, log cleanup with a keep count and a time, enabled
 * state and a transmission log switch.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IDevice : IDatastoreEntity
    {
        DebugLevel DebugLevel { get; set; }

        bool DebugToFile { get; set; }

        bool EnableCleanup { get; set; }

        int KeepLogs { get; set; }

        int CleanupTime { get; set; }

        bool Enabled { get; set; }

        bool EnableTransmissionLog { get; set; }
    }
}
