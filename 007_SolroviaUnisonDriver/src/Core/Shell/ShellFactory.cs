/*
 * Builds the core Autofac container and picks which shell behaviour it registers from the command
 * line. The checks run in a fixed order: info first, then app (no arguments or --about), then
 * setup, and otherwise the headless driver shell. For example, "--driverinfo --setup" gives the
 * info shell. The returned UnisonDriverShell receives that behaviour together with a fresh
 * ContainerBuilder.
 */
using Autofac;
using Solrovia.Unison.Common.Dependency;
using Solrovia.Unison.Common.Schema;

namespace Solrovia.Unison.Driver.Core.Shell
{
    internal static class ShellFactory
    {
        public static IUnisonDriverShell CreateShellFromArgs(string[] args)
        {
            var coreContainerBuilder = new ContainerBuilder();

            // Registering ContainerBuilder as a service gives UnisonDriverShell a new builder per
            // lifetime scope, which it fills and builds into the runtime container.
            coreContainerBuilder.RegisterType<ContainerBuilder>().InstancePerLifetimeScope();
            coreContainerBuilder.RegisterType<DependencyRegister>().As<ITypeDependencyRegister>().InstancePerLifetimeScope();
            coreContainerBuilder.RegisterType<DriverValidator>().As<IDriverValidatior>();
            coreContainerBuilder.RegisterType<UnisonDriverShell>().As<IUnisonDriverShell>();
            var commandLineArguments = new CommandLineArguments(args);
            coreContainerBuilder.RegisterInstance(commandLineArguments)
                .As<ICommandLineArguments>();

            if (commandLineArguments.IsInfoRequest)
            {
                coreContainerBuilder.RegisterType<InfoShell>().As<IShellBehaviour>();
            }
            else if (commandLineArguments.IsAppRequest)
            {
                coreContainerBuilder.RegisterType<AppShell>().As<IShellBehaviour>();
            }
            else if (commandLineArguments.IsSetupRequest)
            {
                coreContainerBuilder.RegisterType<InstallerShell>().As<IShellBehaviour>();
            }
            else
            {
                coreContainerBuilder.RegisterType<DriverShell>().As<IShellBehaviour>();
            }

            var coreContainer = coreContainerBuilder.Build();

            // Resolving the shell forces the core container to construct its dependencies,
            // including the single IShellBehaviour registered above.
            return coreContainer.Resolve<IUnisonDriverShell>();
        }
    }
}
