/*
 * Shared driver context that the container builds once per driver, filling its service properties
 * by property injection. The constructor also publishes the instance as DriverContext.Current.
 */
using Solrovia.Unison.Common.Dependency;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver.Core.Drivers
{
    internal class CoreDriverContext : LazyGrabBag, IDriverContext
	{
		public CoreDriverContext()
		{
            // Set during construction, so DriverContext.Current points at the newest instance
            // before the container has filled its properties.
            DriverContext.Current = this;
		}

        public IDependencyResolver Container { get; set; }
		public ITaskRunner TaskRunner { get; set; }
		public ITaskScheduler TaskScheduler { get; set; }
		
		public IIdResolvers Resolvers { get; set; }
		public IEntityChangeSubscription SubscriptionFactory { get; set; }
        public IRepositoryFactory RepositoryFactory { get; set; }
	}
}
