/*
 * Interactive shell: it shows the About dialog, and the dialog's language and setup events feed
 * back into this class. A language change sets the culture, rebuilds the driver schema and updates
 * the shared SupervisorContextInfo. Setup installs the driver from that schema. If the dialog ends
 * with OK, a supervisor runs for the chosen server and the shell blocks until it stops.
 */
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Autofac;
using Microsoft.Extensions.Logging;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.Installation;
using Solrovia.Unison.Driver.Core.Supervisors;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Core.Shell
{
    internal class AppShell : IShellBehaviour
    {
        private readonly ICommandLineArguments _args;
        private AboutDevice _aboutDialog;
        private ILifetimeScope _container;
        private CultureInfo _currentCulture;
        private DriverSchema _schema;

        public AppShell(ICommandLineArguments args)
        {
            _args = args;
        }

        public void HandleFailedValidation(IValidationResult validationResult)
        {
            MessageBox.Show("Container Validation Failed - see log for more details");
            foreach (var message in validationResult.Messages)
            {
                _container?.Resolve<ILogger>()?.LogError("Validation Failed: " + message);
            }
        }

        /// <summary>
        /// The container is stored before the dialog opens, because the dialog's event handlers
        /// resolve services from it while it is shown.
        /// </summary>
        public bool RunShell(ILifetimeScope runtimeContainer)
        {
            _container = runtimeContainer;
            _aboutDialog = new AboutDevice(runtimeContainer.Resolve<IUnisonDataContextFactory>());
            _aboutDialog.OnLangChanged += UpdateCurrentCulture;
            _aboutDialog.OnSetup += InstallDriver;
            // Closing the dialog without OK still reports success, so the process exits with the
            // success code without starting a supervisor.
            if (_aboutDialog.ShowDialog() != DialogResult.OK)
            {
                return true;
            }

            var supervisorContextInfo =
                runtimeContainer.Resolve<SupervisorContextInfo>();

            // The server key comes from the dialog here, not from the command line. It is written
            // into the same context object the supervisor receives.
            supervisorContextInfo.ServerPk = _aboutDialog.ServerPK;

            var supervisor = new Supervisor(_container,
                runtimeContainer.Resolve<IUnisonDataContextFactory>(),
                supervisorContextInfo,
                _args.ParentProcessId);
            supervisor.Run();
            // Blocks with no timeout until the supervisor stops.
            supervisor.WaitForStop(Timeout.InfiniteTimeSpan);
            return true;
        }

        /// <summary>
        /// Applies the chosen culture first, so that the schema built next takes its name in that
        /// language. The schema is kept for InstallDriver, and the culture and name are copied into
        /// the resolved SupervisorContextInfo.
        /// </summary>
        private void UpdateCurrentCulture(string language)
        {
            _currentCulture = new CultureInfo(language);
            _currentCulture.Apply();
            var schemaBuilder = _container.Resolve<DriverSchemaWriter>();
            _schema = schemaBuilder.Build(true);

            var supervisorContextInfo =
                _container.Resolve<SupervisorContextInfo>();
            supervisorContextInfo.Culture = _currentCulture;
            supervisorContextInfo.DriverName = _schema.Name;
        }

        /// <summary>
        /// Uses the schema built by the last language change, or builds one in the current culture
        /// if no language was chosen first.
        /// </summary>
        private void InstallDriver()
        {
            var schema = _schema ?? _container.Resolve<DriverSchemaWriter>().Build(true);
            // The child scope makes this exact schema instance the DriverSchema that anything
            // resolved below it receives.
            var childContainer = _container.BeginLifetimeScope(cb =>
            {
                cb.RegisterInstance(schema)
                    .As<DriverSchema>()
                    .SingleInstance();
            });

            var migrationBehaviourWriter = childContainer.Resolve<DriverMigrationBehaviourWriter>();
            // The migration writer's Build configures the install scope. Disposing that scope
            // after Install releases what it created. Install is always forced from the dialog.
            using (var installContainer = childContainer.BeginLifetimeScope(migrationBehaviourWriter.Build))
            {
                var driverInstaller = new DriverInstaller(_args.MainDbConnectionString,
                    childContainer.Resolve<DriverSchema>(),
                    installContainer);
                driverInstaller.Install(true);
            }
        }
    }
}
