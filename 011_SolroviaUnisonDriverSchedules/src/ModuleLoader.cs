/*
 * Wires the schedules module into Autofac with one shared ScheduleManager and
 * DriverContextSchedules as both provider interfaces.
 */
using Autofac;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Schedules.Manager;

namespace Solrovia.Unison.Driver.Schedules
{
    internal class ModuleLoader : Module, IDriverModuleLoader
    {
        protected override void Load(ContainerBuilder cb)
        {
            cb.RegisterType<ScheduleManager>()
              .AsSelf()
              .SingleInstance();
            cb.RegisterType<DriverContextSchedules>().As<IScheduleProvider>().As<ICalendarProvider>();
        }

        /// <summary>
        /// Hands the container's single ScheduleManager to ManagerAggregator, so the aggregator
        /// holds the same instance the providers use.
        /// </summary>
        public void Initialise(ILifetimeScope container)
        {
            var scheduling = container.Resolve<ScheduleManager>();
            var am = container.Resolve<ManagerAggregator>();
            am.Register(scheduling);
        }
    }
}
