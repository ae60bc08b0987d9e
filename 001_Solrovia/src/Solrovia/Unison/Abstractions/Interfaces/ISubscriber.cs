/*
 * Exposes a subscriber's lock and ping timeouts in seconds, its primary flag and its state, all
 * read-only.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface ISubscriber : IDatastoreEntity
    {
        int LockTimeoutSeconds { get; }
        int PingTimeoutSeconds { get; }
        bool IsPrimary { get; }
        SubscriberState State { get; }
    }
}
