using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Node.Generate;
using Solrovia.Unison.Driver.Node.Modifier;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Shortcuts that resolve node services from the driver context's container; each one throws if
    /// its service is not registered.
    /// </summary>
    public static class NodeDriverContextExtensions
    {
        /// <summary>
        /// Resolved an instance of <see cref="INodeSnapshotProvider"/> giving access to retrieve current configuration for a driver node and its child nodes.
        /// </summary>
        /// <param name="ctx">The <see cref="IDriverContext"/> to resolve from.</param>
        /// <returns>An instance of <see cref="INodeSnapshotProvider"/>.</returns>
        public static INodeSnapshotProvider NodeSnapshot(this IDriverContext ctx)
        {
            // Used to read the current configuration of the driver node and its child nodes.
            return ctx.Container.Resolve<INodeSnapshotProvider>();
        }

        /// <summary>
        /// Resolves an instance of <see cref="INodeSnapshotVersionWaiter"/> allowing the driver to wait for changes to the driver node or child node configuration before performing processing.
        /// </summary>
        /// <param name="ctx">The <see cref="IDriverContext"/> to resolve from.</param>
        /// <returns>An instance of <see cref="INodeSnapshotVersionWaiter"/>.</returns>
        public static INodeSnapshotVersionWaiter NodeSnapshotVersionWaiter(this IDriverContext ctx)
        {
            // Lets the driver wait for node configuration changes before it processes anything.
            return ctx.Container.Resolve<INodeSnapshotVersionWaiter>();
        }

        /// <summary>
        /// Resolves an instance of <see cref="INodeModifierFactory"/> giving access to create or modify driver and driver child nodes.
        /// </summary>
        /// <param name="ctx">The <see cref="IDriverContext"/> to resolve from.</param>
        /// <returns>An instance of <see cref="INodeModifierFactory"/>.</returns>
        public static INodeModifierFactory NodeModifier(this IDriverContext ctx)
        {
            // Gives a factory for creating or changing driver and child nodes.
            return ctx.Container.Resolve<INodeModifierFactory>();
        }

        /// <summary>
        /// Resolves an instance of <see cref="INodeGeneratorFactory"/> giving access to force the regeneration of driver nodes.
        /// </summary>
        /// <param name="ctx">The <see cref="IDriverContext"/> to resolve from.</param>
        /// <returns>An instance of <see cref="INodeGeneratorFactory"/>.</returns>
        public static INodeGeneratorFactory NodeGenerator(this IDriverContext ctx)
        {
            // Gives a factory used to force driver nodes to be generated again.
            return ctx.Container.Resolve<INodeGeneratorFactory>();
        }

        /// <summary>
        /// Resolves an instance of <see cref="INodeContextProvider"/> that will provide access to retrieve a <see cref="INodeContext"/> for the driver or its child nodes. Allowing the driver to determine the association of a driver node. 
        /// </summary>
        /// <param name="ctx">The <see cref="IDriverContext"/> to resolve from.</param>
        /// <returns>An instance of <see cref="INodeContextProvider"/>.</returns>
        public static INodeContextProvider NodeContexts(this IDriverContext ctx)
        {
            // Lets the driver find out which driver or child node a node context belongs to.
            return ctx.Container.Resolve<INodeContextProvider>();
        }

        /// <summary>
        /// Resolves an implementation <see cref="INodeDataProviderFactory"/>, allowing drivers to request raw data for any node. 
        /// </summary>
        /// <param name="ctx">The <see cref="IDriverContext"/> to resolve from.</param>
        /// <returns>An instance of <see cref="INodeDataProviderFactory"/>.</returns>
        public static INodeDataProviderFactory NodeDataProvider(this IDriverContext ctx)
        {
            // Gives raw data for any node, not only this driver's own nodes.
            return ctx.Container.Resolve<INodeDataProviderFactory>();
        }
    }
}
