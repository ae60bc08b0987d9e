/*
 * Registers AlarmManager as one shared instance also serving IAlarmProvider, then adds that
 * instance to the manager aggregator once the container is built.
 */
using Solrovia.Unison.Driver.Alarms.Manager;
using Autofac;
using Solrovia.Unison.Driver.Core;

namespace Solrovia.Unison.Driver.Alarms
{
	/// <summary>
	/// Autofac module loader for Unison driver alarms
	/// </summary>
	internal class ModuleLoader : Module, IDriverModuleLoader
	{

		protected override void Load(ContainerBuilder cb)
		{
			cb.RegisterType<AlarmManager>().As<IAlarmProvider>().AsSelf().SingleInstance();
		}

		public void Initialise(ILifetimeScope container)
		{
			var alarmManager = container.Resolve<AlarmManager>();
			
			container.Resolve<Core.Behaviour.ManagerAggregator>().Register(alarmManager);

		}
	}
}
