using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver.Core.TableTracker
{
    /// <summary>
    /// Subscriber notified of changes to individual tables.
    /// </summary>
    interface ITableChangeSubscription
    {
        /// <summary>
        /// Filter query object used to validate that notifier is no interested in the new version of the table
        /// </summary>
        ITableChangeFilter Filter { get; }

        /// <summary>
        /// Called once per changed table that Filter accepts, with that table's version details.
        /// </summary>
        void TableVersionChanged(TableVersionInfo versionDetails);
    }
}
