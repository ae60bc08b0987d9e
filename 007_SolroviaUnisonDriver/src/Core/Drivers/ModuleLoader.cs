/*
 * Autofac module for the driver core: Load registers node, command, status and communication-log
 * services, and Initialise, which needs a built container, wires them together by subscribing and
 * scheduling the node activator task, filling the node and command type caches, and registering
 * the three managers with the aggregator. Most services are single instances, so the objects
 * Initialise resolves are the ones other components get.
 */
using System;
using Autofac;
using Autofac.Core;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.CommunicationLog;
using Solrovia.Unison.Driver.Command;
using Solrovia.Unison.Driver.Command.Manager;
using Solrovia.Unison.Driver.Command.Modifier;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Driver.Core.TaskManager;
using Solrovia.Unison.Driver.Loading;
using Solrovia.Unison.Driver.Lifetime;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Node.Generate;
using Solrovia.Unison.Driver.Node.Manager;
using Solrovia.Unison.Driver.Node.Modifier;
using Solrovia.Unison.Driver.Status;
using Solrovia.Unison.Driver.Status.Engine;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Core.Drivers
{
    internal class ModuleLoader : Module, IDriverModuleLoader
    {
        protected override void Load(ContainerBuilder cb)
    {
      // AsSelf next to the interface keeps one shared instance per container whether resolved by
      // concrete type, as Initialise does, or by interface.
      cb.RegisterType<LifetimeNodeActivator>().AsSelf().As<INodeActivator>().SingleInstance();
      cb.RegisterType<NodeManager>().AsSelf().As<INodeSnapshotProvider>().SingleInstance();
      cb.RegisterType<CommandManager>().AsSelf().As<ICommandResponseProvider>().SingleInstance();

      cb.RegisterType<MaskCommandManager>().AsSelf().SingleInstance();

      cb.RegisterType<NodeContextAllocator>().AsSelf().As<INodeContextProvider>().SingleInstance();
      cb.RegisterType<NodeActivatorTask>().AsSelf().As<IManualNodeActivator>().SingleInstance();

      // Registrations without SingleInstance use Autofac's default, giving a new instance on every
      // resolve.
      cb.RegisterType<NodeDataProviderFactory>().As<INodeDataProviderFactory>();

      cb.RegisterType<NodeRestartRequestor>().AsSelf().As<INodeRestartRequestor>().SingleInstance();

      //Node Loading
      cb.RegisterType<UnisonNodeTypeResolver>().AsSelf().SingleInstance();
      cb.RegisterType<UnisonNodeCreator>().AsSelf().SingleInstance();
      cb.RegisterType<SnapshotIsolationUnisonNodeLoader>().AsSelf().As<IUnisonNodeLoader>().SingleInstance();
      cb.RegisterType<NodeSnapshotVersionWaiter>().AsSelf().As<INodeSnapshotVersionWaiter>().SingleInstance();

      cb.RegisterType<NodeModifierFactory>().As<INodeModifierFactory>();

      cb.RegisterType<GenerateEventHookRegister>().As<IGenerateEventHookRegister>().SingleInstance();
      cb.RegisterType<NodeGeneratorFactory>().As<INodeGeneratorFactory>();
      cb.RegisterType<Generator>().AsSelf();

      cb.RegisterType<CommandTypeResolver>().AsSelf().SingleInstance();
      cb.RegisterType<CommandCreator>().AsSelf().As<ICommandCreator>().SingleInstance();
      cb.RegisterType<CommandModifierFactory>().AsSelf();
      cb.RegisterType<StatusResolver>().As<IStatusResolver>().SingleInstance();

      // One StatusEngine instance answers for both the status provider and the mask command
      // processor.
      cb.RegisterType<StatusEngine>().As<IStatusProvider>().As<IMaskCommandProcessor>().SingleInstance();

      // Not a single instance, so each resolve of any of these four interfaces creates a new
      // NodeStatusAdapterFactory.
      cb.RegisterType<NodeStatusAdapterFactory>()
       .As<IStatusDefinerFactory>()
       .As<IStatusReaderFactory>()
       .As<IStatusVisibilityModifierFactory>()
       .As<IStatusWriterFactory>();

      //Communication logger
      cb.RegisterType<CommunicationLogger>().As<ICommunicationLogger>().SingleInstance();
      cb.RegisterType<CommunicationLogProviderService>().As<ICommunicationLogProviderService>().SingleInstance();
    }

        public void Initialise(ILifetimeScope container)
    {
      // Both calls resolve the same NodeActivatorTask singleton, so one object receives table
      // change notifications and runs as a manager task.
      container.Resolve<ITableChangeMonitor>().Subscribe(container.Resolve<NodeActivatorTask>());
      container.Resolve<IManagerTaskRunner>().RegisterTask(container.Resolve<NodeActivatorTask>());

      container.Resolve<UnisonNodeTypeResolver>().InitialiseCache(container.Resolve<IUnisonDataContextFactory>(), container.Resolve<DriverSchema>(), false);

      // InitialiseCache returns the resolver, so the chain loads command types for the driver
      // schema and then for the reserved driver schema into the same resolver.
      container.Resolve<CommandTypeResolver>()
        .InitialiseCache(container.Resolve<IUnisonDataContextFactory>(), container.Resolve<DriverSchema>())
        .InitialiseCache(container.Resolve<IUnisonDataContextFactory>(), ReservedDriver.DriverSchema);

      var nodeManager = container.Resolve<NodeManager>();
      var commandManager = container.Resolve<CommandManager>();
      var maskCommandManager = container.Resolve<MaskCommandManager>();

      // Register returns the aggregator, letting the three singleton managers be added in one
      // chain.
      container.Resolve<ManagerAggregator>().Register(nodeManager).Register(commandManager).Register(maskCommandManager);
    }
    }
}
