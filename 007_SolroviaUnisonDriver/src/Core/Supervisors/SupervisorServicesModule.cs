/*
 * Registers DriverMonitorTask under its own type and DriverSupervisorLogger as the IDriverLogger
 * implementation in the dependency container.
 */
using Autofac;
using Solrovia.Unison.Common.Logger;

namespace Solrovia.Unison.Driver.Core.Supervisors
{
    class SupervisorServicesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<DriverMonitorTask>().AsSelf();
            builder.RegisterType<DriverSupervisorLogger>().As<IDriverLogger>();
        }
    }
}
