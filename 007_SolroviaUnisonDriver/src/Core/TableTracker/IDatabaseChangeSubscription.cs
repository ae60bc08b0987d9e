namespace Solrovia.Unison.Driver.Core.TableTracker
{
    /// <summary>
    /// Subscriber notified when the overall database version changes.
    /// </summary>
    interface IDatabaseChangeSubscription
    {
        /// <summary>
        /// Filter query object used to validate that notifier is no interested in the new version of the table
        /// </summary>
        ITableChangeFilter Filter { get; }

        /// <summary>
        /// Called only for changes to tables that Filter is interested in.
        /// </summary>
        void DatabaseVersionChanged(DatabaseVersionInfo versionDetails);
    }
}
