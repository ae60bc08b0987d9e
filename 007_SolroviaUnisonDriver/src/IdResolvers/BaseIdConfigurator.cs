/*
 * Registers one singleton Autofac resolver for T and chooses its engine from the kind of
 * definition it is given. A deterministic definition gets a DeterministicIdResolverEngine built
 * straight from that definition. A mapped definition gets a MappedIdResolverEngine built from the
 * context factory, the root node pk, the subclass's MapName and its GetKeys callback, and that
 * engine loads its cache before it is handed out. ConfigureDefault registers
 * DeterministicIdResolverEngine by type and leaves Autofac to pick its constructor. A definition
 * of neither kind registers nothing.
 */
using System.Collections.Generic;
using Autofac;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Drivers;
using Solrovia.Unison.Driver.IdResolvers.Definition;
using Solrovia.Unison.Driver.IdResolvers.Engine;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.IdResolvers
{
    internal abstract class BaseIdConfigurator<T> : IDriverIdConfigurator<T> where T : IIdResolver
    {
        /// <summary>
        /// Captured once at construction from the driver info and later handed to every mapped
        /// engine this configurator builds.
        /// </summary>
        private readonly int _rootNodePk;
        protected readonly IUnisonDataContextFactory ContextFactory;
        protected abstract string MapName { get;}

        protected BaseIdConfigurator(IUnisonDataContextFactory dbFactory, IDriverContextInfo driverInfo)
        {
            ContextFactory = dbFactory;
            _rootNodePk = driverInfo.RootNodePk;
        }

        public void ConfigureDefault(ContainerBuilder builder)
        {
            RegisterDefault(builder);
        }

        /// <summary>
        /// Retrieves a sorted list of pks
        /// </summary>
        protected abstract List<int> GetKeys();

        public void Configure(ContainerBuilder builder, IdResolverFunctions def)
        {
            BuildAndInitialiseResolver(builder, def.ResolverDefinition);
        }

        public void Configure<TDefinition>(ContainerBuilder builder) where TDefinition : IIdResolverDefinition, new()
        {
            BuildAndInitialiseResolver(builder, new TDefinition());
        }

        protected virtual void RegisterDefault(ContainerBuilder builder)
        {
            builder.RegisterType<DeterministicIdResolverEngine>().As<T>().SingleInstance();
        }

        /// <summary>
        /// The deterministic check runs first, so a definition that implements both interfaces is
        /// registered as deterministic.
        /// </summary>
        private void BuildAndInitialiseResolver(ContainerBuilder builder, IIdResolverDefinition resolver)
        {
            if (resolver is IDeterministicResolverDefintion deterministic)
            {
                BuildAndInitialiseResolver(builder, deterministic);
                return;
            }

            if (resolver is IMappedResolverDefinition mapped)
            {
                BuildAndInitialiseResolver(builder, mapped);
                return;
            }
        }

        private void BuildAndInitialiseResolver(ContainerBuilder builder, IDeterministicResolverDefintion deterministicResolver)
        {
            builder.Register(context => new DeterministicIdResolverEngine(deterministicResolver)).As<T>().SingleInstance();
        }

        private void BuildAndInitialiseResolver(ContainerBuilder builder, IMappedResolverDefinition mappedResolver)
        {
            builder.Register(context =>
            {
                // GetKeys is passed as a delegate rather than called here, so the subclass's key
                // query runs only when the engine invokes it.
                var resolver = new MappedIdResolverEngine(ContextFactory, mappedResolver, _rootNodePk, MapName, GetKeys);
                // This runs inside the registration lambda, so the cache loads on the first
                // resolve of T and only once per container because of SingleInstance. Any failure
                // surfaces at that resolve, not at registration.
                resolver.LoadCache();
                return resolver;
            }).As<T>().SingleInstance();
        }
    }
}
