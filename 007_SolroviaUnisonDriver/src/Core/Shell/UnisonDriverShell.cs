/*
 * Runs the driver process. It adds core services, supervisor services, a singleton
 * SupervisorContextInfo and a logger to the injected ContainerBuilder, then builds the runtime
 * container. It validates the required registrations, applies the requested culture, and hands the
 * container to the selected shell behaviour. The return value is the process exit code: 0 on
 * success, 9 on failure or any exception.
 */
using System;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Dependency;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Logging;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Core.Supervisors;

namespace Solrovia.Unison.Driver.Core.Shell
{
    internal class UnisonDriverShell : IUnisonDriverShell
    {
        private const int Success = 0;
        private const int Failure = 9;

        private readonly IShellBehaviour _behaviour;
        private readonly IDriverValidatior _driverValidatior;
        private readonly ContainerBuilder _coreContainerBuilder;

        public UnisonDriverShell(ICommandLineArguments args,
            IDriverValidatior driverValidatior,
            ITypeDependencyRegister dependencyRegister,
            IShellBehaviour behaviour,
            ContainerBuilder coreContainerBuilder)
        {
            _behaviour = behaviour;
            _driverValidatior = driverValidatior;
            _coreContainerBuilder = coreContainerBuilder;
            DependencyRegister = dependencyRegister;
            Arguments = args;
        }

        public ICommandLineArguments Arguments { get; }
        public ITypeDependencyRegister DependencyRegister { get; }

        public int Run()
        {
            var start = DateTime.UtcNow;
            ILogger logger = null;
            try
            {
                _coreContainerBuilder.RegisterModule(new CoreServicesModule(Arguments.MainDbConnectionString, "supervisor"));
                _coreContainerBuilder.RegisterModule<SupervisorServicesModule>();
                // Registered as a singleton under both its own type and the interface, so shells
                // that resolve either type get the same object. AppShell's changes to culture and
                // server key are therefore seen by the supervisor.
                _coreContainerBuilder.Register(ctx 
                        => new SupervisorContextInfo(Arguments, ctx.Resolve<IDriverInfo>()))
                    .AsSelf()
                    .As<ISupervisorContextInfo>()
                    .SingleInstance();

                _coreContainerBuilder.Register<ILogger>(ctx 
                        => UnisonLog.DriverSupervisor(ctx.Resolve<IDriverInfo>().Name))
                    .As<ILogger>();

                // The logger stays null if anything before this assignment throws. The catch block
                // therefore also writes to standard error.
                var container = _coreContainerBuilder.Build();
                logger = container.Resolve<ILogger>();
                var idResolver = container.Resolve<IDriverInfo>();
                SupervisorLog.RebuildChannel(idResolver.Name);

                logger.LogInformationWithCaller(
                    $"Launching Supervisor for {idResolver.Name} v{Assembly.GetEntryAssembly().GetName().Version} ({string.Join(" ", Arguments.Arugments)})");

                // Validation runs after the log channel is set up, so its messages can be logged.
                // A failed validation skips the culture change and the shell.
                var validationResult = _driverValidatior.Validate(container);
                if (!validationResult.IsValid)
                {
                    _behaviour.HandleFailedValidation(validationResult);
                    return Failure;
                }

                // The culture is applied before the shell runs, so schema names and any UI use the
                // requested language.
                Arguments.RequestedCulture.Apply();
                return _behaviour.RunShell(container) ? Success : Failure;
            }
            catch (Exception exc)
            {
                logger?.LogUnhandledException(exc, "Terminating driver.");
                Console.Error.WriteLine($"An unhandled exception has occurred. Terminating driver. Exception: {exc}");
                return Failure;
            }
            finally
            {
                // The "c" format prints the elapsed time in constant form, such as
                // 00:01:05.1234567.
                var stop = DateTime.UtcNow.Subtract(start);
                logger?.LogInformationWithCaller("Terminating (total run time: " + stop.ToString("c") + ")");
                // Pauses for half a second on every exit path, including failures, before the exit
                // code is returned.
                System.Threading.Thread.Sleep(500);
            }
        }
    }
}
