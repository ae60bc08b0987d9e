using Autofac;
using Solrovia.Unison.Driver.IdResolvers.Definition;

namespace Solrovia.Unison.Driver.IdResolvers
{
    /// <summary>
    /// Interface to configure the dependency registrations to support a given IIdResolver to a given registration
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal interface IDriverIdConfigurator<T> where T : IIdResolver
    {
        /// <summary>
        /// Registers the built-in resolver for T when the driver supplies none.
        /// </summary>
        void ConfigureDefault(ContainerBuilder builder);

        /// <summary>
        /// Registers T from an inline definition.
        /// </summary>
        void Configure(ContainerBuilder builder, IdResolverFunctions def);

        /// <summary>
        /// Registers T from a definition class created with its parameterless constructor.
        /// </summary>
        void Configure<TDefinition>(ContainerBuilder builder) where TDefinition : IIdResolverDefinition, new();
    }
}
