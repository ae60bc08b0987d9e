/*
 * Autofac module for one driver's core services. Most are registered as single instances, so every
 * resolve shares one object. The caller's context info and restart requestor are registered as
 * existing instances. CoreDriverContext gathers several of these services through property
 * injection.
 */
using Autofac;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Dependency;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Logger.UnisonLogger;
using Solrovia.Unison.Common.Macros;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Data.Repositories;
using Solrovia.Unison.Driver.Node.Generate;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Driver.Core.TaskManager;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver.Core.Drivers
{
	internal class DriverServicesModule : Module
	{
		private readonly IDriverContextInfo _driverContextInfo;
		private readonly IDriverRestartRequestor _driverRestarter;

		public DriverServicesModule(IDriverContextInfo context, IDriverRestartRequestor restarter)
		{
			_driverContextInfo = context;
			_driverRestarter = restarter;
		}

		protected override void Load(ContainerBuilder builder)
		{
			builder.RegisterType<TableChangeMonitor>().As<ITableChangeMonitor>().AsSelf().SingleInstance();
			builder.RegisterType<ManagerTaskRunner>().As<IManagerTaskRunner>().AsSelf().SingleInstance();
			builder.RegisterType<ChangeHandlerTaskRunner>().As<IChangeHandlerTaskRunner>().AsSelf().SingleInstance();
			// UserTaskRunner is also exposed as ITaskRunner, which is the runner
			// CoreDriverContext.TaskRunner receives.
			builder.RegisterType<UserTaskRunner>().As<IUserTaskRunner>().As<ITaskRunner>().AsSelf().SingleInstance();

			builder.RegisterType<ManagerAggregator>().SingleInstance();
			builder.RegisterType<VersionService>().As<IVersionProviderService>().AsSelf().SingleInstance();
			// DependencyResolver gets one instance per lifetime scope rather than one per
			// container.
			builder.RegisterType<DependencyResolver>().As<IDependencyResolver>().InstancePerLifetimeScope();
			builder.RegisterType<UnisonLogManager>().As<ILogManager>().SingleInstance();
			builder.RegisterType<LogSettingMonitor>().SingleInstance();
			builder.RegisterType<DriverInstanceLogger>().As<ILogger>().SingleInstance();
			// Registrations without SingleInstance, such as this one, give a new object per
			// resolve.
			builder.RegisterType<DriverLevelCodeHandler>().As<IDriverLevelCodeHandler>();
			builder.RegisterType<DriverFrameworkLogger>().As<IDriverLogger>();
			builder.RegisterType<EntityChangeSubscriptionFactory>().As<IEntityChangeSubscription>().SingleInstance();
			builder.RegisterType<DriverFailoverService>().As<IDriverFailoverService>().SingleInstance();

			// The same context object answers both interfaces.
			builder.RegisterInstance(_driverContextInfo).As<IDriverContextInfo>().As<ISupervisorContextInfo>();

            builder.RegisterInstance(_driverRestarter).As<IDriverRestartRequestor>();

            // The driver's Pk is passed to RepositoryFactory as its int constructor argument.
            builder.RegisterType<RepositoryFactory>().As<IRepositoryFactory>().WithParameter(new TypedParameter(typeof(int), _driverContextInfo.DriverPk)).SingleInstance();

            builder.RegisterType<SchedulerTask>().As<ITaskScheduler>().AsSelf().SingleInstance();
			builder.RegisterType<DefaultMacroNodeLocator>().As<IMacroNodeLocator>();
			builder.RegisterType<LogCleanerTask>().As<LogCleanerTask>().SingleInstance();
			builder.RegisterType<Resolvers>().As<IIdResolvers>();
			// PropertiesAutowired fills Container, TaskRunner, TaskScheduler, Resolvers,
			// SubscriptionFactory and RepositoryFactory from the registrations above.
			builder.RegisterType<CoreDriverContext>().AsSelf().As<IDriverContext>().SingleInstance().PropertiesAutowired();

		}

	}
}
