using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver
{
    using Solrovia.Unison.Common.Dependency;

    /// <summary>
    /// Context for this driver
    /// </summary>
    public interface IDriverContext
    {
        /// <summary>
        /// Resolver for dependencies registered through the driver behaviour writer.
        /// </summary>
        IDependencyResolver Container { get; }

        /// <summary>
        /// Task runner for driver - used internally by unison
        /// </summary>
        ITaskRunner TaskRunner { get; }

        /// <summary>
        /// Task scheduler for driver - may be nulled if not running supervised
        /// </summary>
        ITaskScheduler TaskScheduler { get; set; }

        /// <summary>
        /// Factory for repositories used to read and write the site database.
        /// </summary>
        IRepositoryFactory RepositoryFactory { get; }

        /// <summary>
        /// Source of entity change subscriptions for table change notifications.
        /// </summary>
        IEntityChangeSubscription SubscriptionFactory { get; }

        /// <summary>
        /// Id resolvers registered for schedules, access schedules, access groups and card
        /// profiles.
        /// </summary>
        IIdResolvers Resolvers { get; }

        /// <summary>
        /// Driver context store
        /// </summary>
        object this[string key] { get; set; }
    }
}
