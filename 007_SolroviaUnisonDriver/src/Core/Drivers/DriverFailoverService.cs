/*
 * Stores the failover flag handed over at start-up. When it is true, the service calls Failover on
 * an IFailoverHandler only if the container has one registered.
 */
using Autofac;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Tasks;

namespace Solrovia.Unison.Driver.Core.Drivers
{
	internal class DriverFailoverService : IDriverFailoverService
	{
		private readonly ILifetimeScope _container;
		private bool _isInFailoverMode;

        public DriverFailoverService(ILifetimeScope container)
		{
			_container = container;
		}

		public void TriggerFailover(bool isInFailoverMode)
		{
			_isInFailoverMode = isInFailoverMode;
			if (_isInFailoverMode)
			{
				// The IsRegistered check lets drivers with no IFailoverHandler ignore failover
				// without a resolution exception.
				if(_container.IsRegistered<IFailoverHandler>())
					_container.Resolve<IFailoverHandler>().Failover();
			}
		}
	}
}
