/*
 * Autofac module that registers the driver's core services: the data context factory, the schema,
 * behaviour and migration writers, the aggregate handler processor and four id configurators. The
 * connection string and suffix are captured by the constructor and only applied when Autofac calls
 * Load while the container is built.
 */
using Autofac;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.IdResolvers.Configurator;
using Solrovia.Unison.Model.Interfaces;
using System.Diagnostics;

namespace Solrovia.Unison.Driver.Core
{
    internal class CoreServicesModule : Module
    {
        private readonly string _processName;
        private readonly string _connectionString;
        private readonly string _suffix;

        public CoreServicesModule(string connectionString, string dbAppNameSuffix)
        {
            // Read once here, so every context built by the factory reports the same process name.
            _processName = Process.GetCurrentProcess().ProcessName;
            _connectionString = connectionString;
            _suffix = dbAppNameSuffix;
        }

        protected override void Load(ContainerBuilder cb)
        {
            #region Data

            cb.RegisterType<Data.Context.UnisonDataContextFactory>()
                .WithParameter("connectionString", _connectionString)
                .WithParameter("applicationName", $"{_processName} ({_suffix})")
                .As<IUnisonDataContextFactory>()
                .SingleInstance();
            #endregion

            // No lifetime is given, so each resolve creates a new writer. PropertiesAutowired also
            // fills its settable properties from the container.
            cb.RegisterType<DriverSchemaWriter>()
                .AsSelf()
                .As<IDriverSchemaWriter>()
                .PropertiesAutowired();

            cb.RegisterType<DriverBehaviourWriter>()
               .AsSelf()
               .As<IDriverBehaviourWriter>()
               .PropertiesAutowired();

            cb.RegisterType<DriverMigrationBehaviourWriter>()
               .AsSelf()
               .As<IMigrationBehaviourWriter>()
               .PropertiesAutowired();

            cb.RegisterType<AggregateHandlerProcessor>().AsSelf().SingleInstance();

            cb.RegisterType<AccessGroupConfigurator>().As<IAccessGroupIdConfigure>();
            cb.RegisterType<CardProfileConfigurator>().As<ICardProfileIdConfigure>();
            cb.RegisterType<ScheduleIdConfigurator>().As<IScheduleIdConfigure>();
            cb.RegisterType<AccessScheduleIdConfigurator>().As<IAccessScheduleIdConfigure>();
        }

    }
}
