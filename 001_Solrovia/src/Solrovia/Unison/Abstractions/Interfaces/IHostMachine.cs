/*
 * Host machine record: IP, read-only blocked state, server and client permissions, login option,
 * and ping and lock timeouts in seconds.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IHostMachine : IDatastoreEntity
    {
        string IP { get; set; }

        bool IsBlocked { get; }

        bool AllowServer { get; set; }

        bool AllowClient { get; set; }

        AllowMultipleLogins ClientLoginOption { get; set; }

        int PingTimeoutSeconds { get; set; }

        int LockTimeoutSeconds { get; set; }
    }
}
