/*
 * Tracks the current and last-checked database versions and registers table-level or
 * database-level change subscribers.
 */
namespace Solrovia.Unison.Driver.Core.TableTracker
{
    interface ITableChangeMonitor
    {
        long CurrentDatabaseVersion { get; }
        long LastCheckDatabaseVersion { get; }

        ChangeSubscription Subscribe(ITableChangeSubscription subscription);
        ChangeSubscription Subscribe(IDatabaseChangeSubscription subscription);
        /// <summary>
        /// Takes the token that Subscribe returned; the bool reports the outcome.
        /// </summary>
        bool Unsubscribe(ChangeSubscription subscription);
    }

}
