/*
 * Setup shell that builds the driver schema, exposes it in a child scope, and runs the driver
 * installer inside a scope configured by the migration behaviour writer. With --sprocsonly it
 * returns success at once and does no work here.
 */
using Autofac;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.Installation;

namespace Solrovia.Unison.Driver.Core.Shell
{
    internal class InstallerShell : IShellBehaviour
    {
        private readonly ICommandLineArguments _args;

        public InstallerShell(ICommandLineArguments args)
        {
            _args = args;
        }

        public void HandleFailedValidation(IValidationResult validationResult)
        {
        }

        public bool RunShell(ILifetimeScope container)
        {
            if (_args.SetupStoredProceduresOnly)
            {
                return true;
            }

            var schemaBuilder = container.Resolve<DriverSchemaWriter>();
            // Validation during the build happens only when --validate was passed.
            var schema = schemaBuilder.Build(_args.ValidateConfigurations);
            var childContainer = container.BeginLifetimeScope(cb =>
            {
                cb.RegisterInstance(schema)
                    .As<DriverSchema>()
                    .SingleInstance();
            });

            var migrationBehaviourWriter = container.Resolve<DriverMigrationBehaviourWriter>();
            // The install scope is nested in the child scope, so it resolves the schema registered
            // above. Disposing it ends what it created once installation returns.
            using (var installContainer = childContainer.BeginLifetimeScope(migrationBehaviourWriter.Build))
            {
                var driverInstaller = new DriverInstaller(_args.MainDbConnectionString,
                    installContainer.Resolve<DriverSchema>(), installContainer);
                // --force decides whether the install is forced.
                driverInstaller.Install(_args.ForceSetup);
            }

            return true;
        }
    }
}
