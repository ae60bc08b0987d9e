using Solrovia.Unison.Driver.Status;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Shortcuts that resolve StatusDef services from the driver context's container.
    /// </summary>
    public static class StatusDriverContextExtensions
    {
        /// <summary>
        /// Resolves a <see cref="IStatusDefinerFactory"/>, which updates the StatusDef table in unison. 
        /// </summary>
        /// <param name="ctx">The <see cref="IDriverContext"/> in which to resolve the <see cref="IStatusDefinerFactory"/> from.</param>
        /// <returns>An instance of <see cref="IStatusDefinerFactory"/></returns>
        public static IStatusDefinerFactory StatusDefiner(this IDriverContext ctx)
        {
            // Used to add or update status definitions.
            return ctx.Container.Resolve<IStatusDefinerFactory>();
        }

        /// <summary>
        /// Resolved a <see cref="IStatusVisibilityModifierFactory"/> which updates the StatusDef tables visibility flag in unison
        /// </summary>
        /// <param name="ctx">The <see cref="IDriverContext"/> in which to resolve the <see cref="IStatusVisibilityModifierFactory"/> from</param>
        /// <returns>An instance of <see cref="IStatusVisibilityModifierFactory"/></returns>
        public static IStatusVisibilityModifierFactory StatusVisibilityModifier(this IDriverContext ctx)
        {
            // Changes only the visibility flag of status definitions.
            return ctx.Container.Resolve<IStatusVisibilityModifierFactory>();
        }

        /// <summary>
        /// Resolved a <see cref="IStatusReaderFactory"/> which reads the StatusDef tables in unison
        /// </summary>
        /// <param name="ctx">The <see cref="IDriverContext"/> in which to resolve the <see cref="IStatusReaderFactory"/> from</param>
        /// <returns>An instance of <see cref="IStatusReaderFactory"/></returns>
        public static IStatusReaderFactory StatusReader(this IDriverContext ctx)
        {
            // Reads StatusDef data.
            return ctx.Container.Resolve<IStatusReaderFactory>();
        }

        /// <summary>
        /// Resolved a <see cref="IStatusWriterFactory"/> which writes the StatusDef tables in unison
        /// </summary>
        /// <param name="ctx">The <see cref="IDriverContext"/> in which to resolve the <see cref="IStatusWriterFactory"/></param>
        /// <returns>An instance of <see cref="IStatusWriterFactory"/></returns>
        public static IStatusWriterFactory StatusWriter(this IDriverContext ctx)
        {
            // Writes StatusDef data.
            return ctx.Container.Resolve<IStatusWriterFactory>();
        }
    }
}
