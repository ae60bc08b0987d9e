using Solrovia.Unison.Common.Dependency;
using Solrovia.Unison.Common.Schema;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Lets a caller register driver parts one at a time on a shell it resolved itself.
    /// </summary>
    public static class UnisonShellRegistrationExtensions
    {
        /// <summary>
        /// Adds a new <see cref="IDriverSchemaBuilder"/> to the driver shell's IoC container.
        /// </summary>
        /// <typeparam name="T"><see cref="IDriverSchemaBuilder"/></typeparam>
        /// <param name="shell"><see cref="IUnisonDriverShell"/></param>
        public static void AddSchema<T>(this IUnisonDriverShell shell)
            where T : IDriverSchemaBuilder
        {
            // Each call adds one more registration to the IoC container.
            shell.DependencyRegister.RegisterType<T>().As<IDriverSchemaBuilder>();
        }

        /// <summary>
        /// Adds a new <see cref="IDriverBehaviourBuilder"/> to the driver shell's IoC container.
        /// </summary>
        /// <typeparam name="T"><see cref="IDriverBehaviourBuilder"/></typeparam>
        /// <param name="shell"><see cref="IUnisonDriverShell"/></param>
        public static void AddBehaviour<T>(this IUnisonDriverShell shell)
            where T : IDriverBehaviourBuilder
        {
            // Registers the type as an IDriverBehaviourBuilder in the shell's IoC container.
            shell.DependencyRegister.RegisterType<T>().As<IDriverBehaviourBuilder>();
        }

        /// <summary>
        /// Adds a new <see cref="IDriverInfo"/> to the driver shell's IoC container.
        /// </summary>
        /// <typeparam name="T"><see cref="IDriverInfo"/></typeparam>
        /// <param name="shell"><see cref="IUnisonDriverShell"/></param>
        public static void AddDeviceInformation<T>(this IUnisonDriverShell shell)
            where T : IDriverInfo
        {
            // Registers the type as the IDriverInfo in the shell's IoC container.
            shell.DependencyRegister.RegisterType<T>().As<IDriverInfo>();
        }

        /// <summary>
        /// Adds a new <see cref="IMigrationBehaviourBuilder"/> to the driver shell's IoC container.
        /// </summary>
        /// <typeparam name="T"><see cref="IMigrationBehaviourBuilder"/></typeparam>
        /// <param name="shell"><see cref="IUnisonDriverShell"/></param>
        public static void AddMigration<T>(this IUnisonDriverShell shell)
            where T : IMigrationBehaviourBuilder
        {
            // Registers the type as an IMigrationBehaviourBuilder in the shell's IoC container.
            shell.DependencyRegister.RegisterType<T>().As<IMigrationBehaviourBuilder>();
        }
    }
}
