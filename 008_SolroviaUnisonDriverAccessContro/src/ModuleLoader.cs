/*
 * Plugs the access control services into the driver's Autofac container and, once the container is
 * built, hands the manager to the manager aggregator.
 */
using Autofac;
using Solrovia.Unison.Driver.AccessControl.AccessLogs;
using Solrovia.Unison.Driver.AccessControl.Inquiry;
using Solrovia.Unison.Driver.AccessControl.Manager;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Driver.AccessControl.Presence;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;

namespace Solrovia.Unison.Driver.AccessControl
{
    internal class ModuleLoader : Module, IDriverModuleLoader
    {
        /// <summary>
        /// The manager and the context factory are single instances; the other services keep
        /// Autofac's default lifetime, so each resolve builds a new object.
        /// </summary>
        protected override void Load(ContainerBuilder cb)
        {
            cb.RegisterType<AccessControlManager>().AsSelf().SingleInstance();

            cb.RegisterType<AccessControlContextFactory>().As<IAccessControlContextFactory>().SingleInstance();
            
            cb.RegisterType<AccessLogProviderService>().As<IAccessLogProviderService>();
            cb.RegisterType<AccessLogger>().As<IAccessLogger>();

            cb.RegisterType<PresenceZoneLogger>().As<IPresenceZoneLogger>();

            cb.RegisterType<UserDataProvider>().As<IUserDataProvider>();

            cb.RegisterType<AccessControlInquiry>().As<IAccessControlInquiry>();
        }

        /// <summary>
        /// Runs against the built container, so Load must already have been applied; because the
        /// manager is a single instance, the aggregator gets the same object that every other
        /// resolve returns.
        /// </summary>
        public void Initialise(ILifetimeScope container)
        {
            var acm = container.Resolve<AccessControlManager>();

            container.Resolve<ManagerAggregator>().Register(acm);
        }
    }
}
