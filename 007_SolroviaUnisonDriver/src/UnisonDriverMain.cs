using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Core.Shell;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Provides helper methods to start a driver shell program.
    /// </summary>
    public static class UnisonDriverMain
    {
        /// <summary>
        /// Runs a driver using the supplied arguments. 
        /// </summary>
        /// <typeparam name="TSchemaInfo">Driver Schema Definition</typeparam>
        /// <typeparam name="TSchemaBuilder">Driver Schema Builder.</typeparam>
        /// <typeparam name="TBeahviourBuilder">Driver Behaviour Builder.</typeparam>
        /// <param name="args">Args passed to the driver shell program</param>
        /// <returns>See <see cref="IUnisonDriverShell.Run"/></returns>
        public static int Run<TSchemaInfo, TSchemaBuilder, TBeahviourBuilder>(string[] args)
            where TSchemaInfo : IDriverInfo, new()
            where TSchemaBuilder : IDriverSchemaBuilder, new()
            where TBeahviourBuilder : IDriverBehaviourBuilder
        {
            // Builds the shell from the command line args before anything is registered in it.
            var driverShell = ShellFactory.CreateShellFromArgs(args);

            // All three builders must be registered before Run, because Run uses the container
            // that holds these registrations.
            driverShell.DependencyRegister.RegisterType<TSchemaInfo>().As<IDriverInfo>();
            driverShell.DependencyRegister.RegisterType<TSchemaBuilder>().As<IDriverSchemaBuilder>();
            driverShell.DependencyRegister.RegisterType<TBeahviourBuilder>().As<IDriverBehaviourBuilder>();

            // The return value is whatever the shell's Run gives back, for use as the process exit
            // code.
            return driverShell.Run();
        }

        /// <summary>
        /// Runs a driver using the supplied arguments. 
        /// </summary>
        /// <typeparam name="TSchemaInfo">Driver Schema Definition</typeparam>
        /// <typeparam name="TSchemaBuilder">Driver Schema Builder.</typeparam>
        /// <typeparam name="TBeahviourBuilder">Driver Behaviour Builder.</typeparam>
        /// <typeparam name="TMigrationBuilder">Driver Migration Behaviour Builder.</typeparam>
        /// <param name="args">Args passed to the driver shell program</param>
        /// <returns>See <see cref="IUnisonDriverShell.Run"/></returns>
        public static int Run<TSchemaInfo, TSchemaBuilder, TBeahviourBuilder, TMigrationBuilder>(string[] args)
            where TSchemaInfo : IDriverInfo, new()
            where TSchemaBuilder : IDriverSchemaBuilder, new()
            where TBeahviourBuilder : IDriverBehaviourBuilder
            where TMigrationBuilder : IMigrationBehaviourBuilder
        {
            // Same steps as the three type overload, with a migration builder added.
            var driverShell = ShellFactory.CreateShellFromArgs(args);

            driverShell.DependencyRegister.RegisterType<TSchemaInfo>().As<IDriverInfo>();
            driverShell.DependencyRegister.RegisterType<TSchemaBuilder>().As<IDriverSchemaBuilder>();
            driverShell.DependencyRegister.RegisterType<TBeahviourBuilder>().As<IDriverBehaviourBuilder>();
            // The migration builder is registered as well, before Run is called.
            driverShell.DependencyRegister.RegisterType<TMigrationBuilder>()
                .As<IMigrationBehaviourBuilder>();

            return driverShell.Run();
        }

        /// <summary>
        /// Resolves an instance of <see cref="IUnisonDriverShell"/> although it is recommended that the overloads of <see cref="Run{TSchemaInfo,TSchemaBuilder,TBeahviourBuilder}"/>
        /// or <see cref="Run{TSchemaInfo, TSchemaBuilder, TBeahviourBuilder, TMigrationBuilder}"/> are used so that they take control over the driver shell.
        /// </summary>
        /// <param name="args">Args passed to the driver shell program.</param>
        /// <returns>An instance of <see cref="IUnisonDriverShell"/>.</returns>
        public static IUnisonDriverShell ResolveDriver(string[] args)
        {
            // Only creates the shell; the caller has to register the driver types and call Run.
            return ShellFactory.CreateShellFromArgs(args);
        }
    }
}
