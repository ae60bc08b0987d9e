/*
 * Creates table change subscriptions for nodes; each one shares the repository factory and table
 * change monitor passed in at construction.
 */
using Solrovia.Unison.Driver.Core.Drivers;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Core.TableTracker
{
    using Solrovia.Unison.Model.TableTracker;

    /// <summary>
    /// Factory class of create entity change subscription.
    /// </summary>
    internal class EntityChangeSubscriptionFactory : IEntityChangeSubscription
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="repositoryFactory">repository factory</param>
        /// <param name="tableMonitor">table monitor</param>
        public EntityChangeSubscriptionFactory(IDriverContextInfo context, IRepositoryFactory repositoryFactory,
            TableChangeMonitor tableMonitor)
        {
            _repositoryFactory = repositoryFactory;
            _tableMonitor = tableMonitor;
            // Copied once from the context when the factory is built.
            RootNodePk = context.RootNodePk;
        }

        private readonly IRepositoryFactory _repositoryFactory;
        private readonly TableChangeMonitor _tableMonitor;

        /// <inheritdoc />
        public int RootNodePk { get; }

        /// <inheritdoc />
        public IChangeSubscription<T> GetSubscription<T>(int nodePk) where T : class, IKey, IVersionable
        {
            // Each call builds a new DbChangeSubscription<T> and nothing is cached, so two calls
            // for the same node give two separate subscriptions.
            return new DbChangeSubscription<T>(_tableMonitor, _repositoryFactory, nodePk);
        }
    }
}
