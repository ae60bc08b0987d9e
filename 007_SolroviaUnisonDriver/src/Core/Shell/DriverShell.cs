/*
 * Headless shell that runs a supervisor for the driver and blocks until it stops. If --validate is
 * given, it first builds the driver schema, and the result is not kept. Failed validation messages
 * are only logged, through the logger resolved from the container.
 */
using System.Threading;
using Autofac;
using Microsoft.Extensions.Logging;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Core.Supervisors;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Core.Shell
{
    internal class DriverShell : IShellBehaviour
    {
        private readonly ICommandLineArguments _args;
        private ILifetimeScope _container;

        public DriverShell(ICommandLineArguments args)
        {
            _args = args;
        }

        public void HandleFailedValidation(IValidationResult validationResult)
        {
            foreach (var message in validationResult.Messages)
            {
                _container?.Resolve<ILogger>()?.LogError("Validation Failed: " + message);
            }
        }

        /// <summary>
        /// An exception from the schema build or the supervisor propagates to
        /// UnisonDriverShell.Run, which logs it and returns the failure code.
        /// </summary>
        public bool RunShell(ILifetimeScope container)
        {
            _container = container;

            if (_args.ValidateConfigurations)
            {
                container.Resolve<DriverSchemaWriter>().Build(true);
            }

            // ParentProcessId is -1 when no parent process was passed on the command line.
            var supervisor = new Supervisor(container,
                container.Resolve<IUnisonDataContextFactory>(),
                container.Resolve<ISupervisorContextInfo>(),
                _args.ParentProcessId);
            supervisor.Run();
            supervisor.WaitForStop(Timeout.InfiniteTimeSpan);
            return true;
        }
    }
}
