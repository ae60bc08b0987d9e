/*
 * Turns a driver's IDriverBehaviourBuilder into Autofac registrations. Build stores the
 * ContainerBuilder and registers default id resolvers taken from the outer container. It then lets
 * the builder call back into this writer's methods, and finally registers global command handlers
 * closed over the schema's root node type. Each writer method either registers a handler type,
 * registers a ready instance, or hands collected functions to an id resolver configurator resolved
 * from the outer scope. The writer methods write to the ContainerBuilder that Build stores, so
 * they need Build to have set it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Core;
using Solrovia.Unison.Common.Dependency;
using Solrovia.Unison.Common.Reserved.Command;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Driver.Command;
using Solrovia.Unison.Driver.Command.Manager;
using Solrovia.Unison.Driver.Command.ReservedExecutors;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Driver.IdResolvers.Configurator;
using Solrovia.Unison.Driver.IdResolvers.Definition;
using Solrovia.Unison.Driver.Lifetime;
using Solrovia.Unison.Driver.Migration.Engine;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Node.Manager;
using Solrovia.Unison.Driver.Status.Disarm;
using Solrovia.Unison.Driver.Status.Disarm.Manager;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    internal class DriverBehaviourWriter : IDriverBehaviourWriter
    {
        private readonly IDriverBehaviourBuilder _driverBehaviourBuilder;
        private ContainerBuilder _containerBuilder;
        private readonly ILifetimeScope _container;

        internal DriverBehaviourWriter(ILifetimeScope container)
        {
            _container = container;
        }

        public DriverBehaviourWriter(IDriverBehaviourBuilder driverBehaviourBuilder, ILifetimeScope container)
            : this(container)
        {
            _driverBehaviourBuilder = driverBehaviourBuilder;
        }

        internal void Build(ContainerBuilder cb)
        {
            // Set first, because SetDefaults, the builder callbacks and the global registrations
            // all write to this field.
            _containerBuilder = cb;

            // Defaults go in before the builder runs, so any later registration the builder adds
            // for the same service is the one Autofac resolves by default.
            SetDefaults();

            _driverBehaviourBuilder.Build(this);

            // Runs after the builder, so the OnlyIf conditions registered below are checked
            // against the builder's registrations as well.
            RegisterGlobalCommandHandlers();
        }

        private void SetDefaults()
        {
            _container.Resolve<IAccessGroupIdConfigure>().ConfigureDefault(_containerBuilder);
            _container.Resolve<ICardProfileIdConfigure>().ConfigureDefault(_containerBuilder);
            _container.Resolve<IScheduleIdConfigure>().ConfigureDefault(_containerBuilder);
            _container.Resolve<IAccessScheduleIdConfigure>().ConfigureDefault(_containerBuilder);
        }

        private void RegisterGlobalCommandHandlers()
        {
            var rootNodeType = GetRootNodeType();
            RegisterGlobalCommandHandlers(rootNodeType);
            RegisterDefaultGlobalCommandHandler(rootNodeType);
        }

        private Type GetRootNodeType()
        {
            var schema = _container.Resolve<DriverSchema>();

            // First throws InvalidOperationException when no node type is decorated as root. When
            // several are, the first one found is used.
            var rootNodeType = schema.NodeTypeRepository.Decorations.First(d => d.Decoration.IsRoot).DecoratedType;

            return rootNodeType;
        }

        private void RegisterGlobalCommandHandlers(Type rootNodeType)
        {
            var allGlobalHandlers = LocateGlobalCommandHandlers();

            foreach (var handler in allGlobalHandlers)
            {
                // Each located handler is treated as an open generic with one type parameter and
                // closed over the root node type, so SomeHandler<> becomes SomeHandler<root type>.
                // A non-generic class here makes MakeGenericType throw.
                var makeGeneric = handler.MakeGenericType(rootNodeType);

                _containerBuilder.RegisterType(makeGeneric).AsImplementedInterfaces();
            }
        }

        private IEnumerable<TypeInfo> LocateGlobalCommandHandlers()
        {
            // Scans only this assembly's own types, and IsClass keeps interfaces out.
            return typeof(DriverBehaviourWriter).Assembly.DefinedTypes.Where(t => typeof(IGlobalCommandHandler).IsAssignableFrom(t) && t.IsClass);
        }

        private void RegisterDefaultGlobalCommandHandler(Type rootNodeType)
        {
            // Only these two reserved commands get a fallback handler.
            var reservedCommands = new[] {typeof(NotifyAlarmAck), typeof(NotifyAlarmReset)};

            foreach (var type in reservedCommands)
            {
                var genType = typeof(DefaultGlobalCommandHandler<,>).MakeGenericType(type, rootNodeType);

                // OnlyIf adds the default only when HandlerDoesNotExist finds no other
                // registration for that command.
                _containerBuilder.RegisterType(genType).AsImplementedInterfaces()
                    .OnlyIf(c => HandlerDoesNotExist(c, type));
            }
        }

        /// <summary>
        /// Matches any registration whose concrete type is a closed generic with commandType among
        /// its type arguments, such as a handler closed over NotifyAlarmAck and the root type. A
        /// registration of a non-generic type has no type arguments and does not match.
        /// </summary>
        private bool HandlerDoesNotExist(IComponentRegistry componentRegistry, Type commandType)
        {
            return !componentRegistry.Registrations.Any
            (
                r => r.Activator.LimitType.GenericTypeArguments.Contains(commandType)
            );
        }

        public void Handler<TNodeType>(Func<IHandler<TNodeType>> handler)
        {
            // The factory is passed as a typed parameter, so AggregateHandler receives the
            // caller's Func instead of one Autofac would generate.
            _containerBuilder.RegisterType<AggregateHandler<TNodeType>>()
                .WithParameter(new TypedParameter(typeof(Func<IHandler<TNodeType>>), handler))
                .As<IAggregateHandler<TNodeType>>();
        }

        public void LifetimeHandler<TNode, THandler>() where THandler : ILifetimeHandler<TNode>
        {
            _containerBuilder . RegisterType<THandler>().As<ILifetimeHandler<TNode>>();
        }

        public void LifetimeHandler<TNodeType>(Action<ILifetimeHandlerFunctions> handler)
        {
            // The handler is built once, here, from the delegate, and the same instance is
            // returned on every resolve.
            var lifetimeHandler = new LifetimeHandler<TNodeType>(handler);
            _containerBuilder.RegisterInstance(lifetimeHandler).As<ILifetimeHandler<TNodeType>>();
        }

        public void NodeChangeHandler<TNode, THandler>() where THandler : INodeChangeHandler<TNode>
        {
            _containerBuilder .RegisterType<THandler>().As<INodeChangeHandler<TNode>>();
        }

        public void NodeChangeHandler<TNodeType>(Action<INodeChangeHandlerFunctions> handler)
        {
            var nodeChangeHandler = new NodeChangeHandler<TNodeType>(handler);
            _containerBuilder.RegisterInstance(nodeChangeHandler).As<INodeChangeHandler<TNodeType>>().SingleInstance();
        }

        public void CommandHandler<TCommand, TNode, THandler>() where THandler : ICommandHandler<TCommand, TNode>
        {
            // Registered under both the per-command and the per-node interface, so it can be
            // resolved for a specific command or by node type alone.
            _containerBuilder.RegisterType<THandler>()
                .As<ICommandHandler<TCommand,TNode>>()
                .As<ICommandHandler<TNode>>();
        }

        public void CommandHandler<TNodeType>(Action<ICommandExecutionHandlerFunctions> handler)
        {
            // CommandHandlerFunctions gets the ContainerBuilder itself, and nothing is registered
            // here after the delegate returns, so any registration is made by
            // CommandHandlerFunctions while the delegate calls into it.
            var commandHandlerManager = new CommandHandlerFunctions<TNodeType>(_containerBuilder);
            handler(commandHandlerManager);
        }

        public void DisarmChangeHandler<TNodeType>(Action<IDisarmChangeHandlerFunctions> handler)
        {
            var disarmChangeHandler = new DisarmChangeHandler<TNodeType>(handler);
            _containerBuilder.RegisterInstance(disarmChangeHandler).As<IDisarmChangeHandler<TNodeType>>();
        }

        public void ScheduleIdResolver(Action<IIdResolverFunctions> handler)
        {
            // Delegate form: the caller fills an IdResolverFunctions, which is then passed with
            // the builder to the schedule configurator. The other delegate-based resolver methods
            // below follow the same pattern.
            var resolver = new IdResolverFunctions();
            handler(resolver);

            _container.Resolve<IScheduleIdConfigure>().Configure(_containerBuilder, resolver);
        }

        /// <summary>
        /// Definition form: the configurator is given the definition type instead of collected
        /// functions.
        /// </summary>
        public void ScheduleIdResolver<TDefinition>() where TDefinition : IIdResolverDefinition, new()
        {
            _container.Resolve<IScheduleIdConfigure>().Configure<TDefinition>(_containerBuilder);
        }

        public void AccessScheduleIdResolver(Action<IIdResolverFunctions> handler)
        {
            var resolver = new IdResolverFunctions();
            handler(resolver);

            _container.Resolve<IAccessScheduleIdConfigure>().Configure(_containerBuilder, resolver);
        }

        public void AccessScheduleIdResolver<TDefinition>() where TDefinition : IIdResolverDefinition, new()
        {
            _container.Resolve<IAccessScheduleIdConfigure>().Configure<TDefinition>(_containerBuilder);
        }

        public void AccessGroupIdResolver(Action<IIdResolverFunctions> handler)
        {
            var resolver = new IdResolverFunctions();
            handler(resolver);

            _container.Resolve<IAccessGroupIdConfigure>().Configure(_containerBuilder, resolver);
        }

        public void AccessGroupIdResolver<TDefinition>() where TDefinition : IIdResolverDefinition, new()
        {
            _container.Resolve<IAccessGroupIdConfigure>().Configure<TDefinition>(_containerBuilder);
        }
        public void CardProfileIdResolver(Action<IIdResolverFunctions> handler)
        {
            var resolver = new IdResolverFunctions();
            handler(resolver);

            _container.Resolve<ICardProfileIdConfigure>().Configure(_containerBuilder, resolver);
        }

        public void CardProfileIdResolver<TDefinition>() where TDefinition : IIdResolverDefinition, new()
        {
            _container.Resolve<ICardProfileIdConfigure>().Configure<TDefinition>(_containerBuilder);
        }
        public IDependencyBuilder RegisterType<T>()
        {
            // Properties are autowired, and the wrapper lets callers choose the service types and
            // lifetime through IDependencyBuilder.
            return new DependencyBuilder<T>(_containerBuilder.RegisterType<T>().PropertiesAutowired());
        }

        public void RegisterInstance<TAs>(object instance)
        {
            _containerBuilder.RegisterInstance(instance).As<TAs>();
        }
    }
}
