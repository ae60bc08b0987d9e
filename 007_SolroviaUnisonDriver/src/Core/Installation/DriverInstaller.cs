/*
 * Installs a driver inside one SQL Server transaction. Install opens a connection and transaction
 * in a child Autofac scope, so the data context factory and everything resolved from that scope
 * share them. When the schema needs migration, it snapshots the database, runs any pre-install
 * migration, registers the driver types and then migrates from the snapshot. It commits only after
 * all of these succeed.
 */
using System.Data;
using System.Data.SqlClient;
using Autofac;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Data.Context;
using Solrovia.Unison.Driver.Migration;
using Solrovia.Unison.Driver.Migration.Engine;

namespace Solrovia.Unison.Driver.Core.Installation
{
	/// <summary>
	/// Each Install call opens its own connection and transaction, so one instance can be reused
	/// across installs.
	/// </summary>
	internal class DriverInstaller
	{
		private readonly string _connectionString;
		private readonly ILifetimeScope _container;

		private readonly DriverSchema _driverSchema;

		public DriverInstaller(string connectionString, DriverSchema schema, ILifetimeScope container)
		{
			_connectionString = connectionString;
			_driverSchema = schema;
			_container = container;
		}

		public void Install(bool forceUpdate)
		{
			// Disposing this scope at the end of the using block also disposes the connection and
			// transaction registered in it.
			var scope = _container.BeginLifetimeScope(cb =>
			{
				SqlConnection connection = new SqlConnection(_connectionString);
				connection.Open();
				SqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted);
				var dataContextFactory = new UnisonDataContextFactory(connection, transaction);
				// Commands issued through this factory time out after 60 seconds.
				dataContextFactory.CommandTimeout = 60;
				cb.RegisterInstance(connection).AsSelf();
				cb.RegisterInstance(transaction).AsSelf();
				cb.RegisterInstance(dataContextFactory).As<Model.Interfaces.IUnisonDataContextFactory>();
			});

			using (scope)
			{
				SqlConnection connection = scope.Resolve<SqlConnection>();
				SqlTransaction transaction = scope.Resolve<SqlTransaction>();
				var dbContextFactory = scope.Resolve<Model.Interfaces.IUnisonDataContextFactory>();

				SupervisorLog.Info("Installing driver", nameof(Install));
				// Marks whether the commit has happened, so the catch block never tries to roll
				// back a committed transaction.
				bool committed = false;
				try
				{
					DriverSnapshotBuilder snapshotBuilder =
						new DriverSnapshotBuilder(connection, transaction, _driverSchema.Id);
					// An IMigrateHandlerFunctions implementation is passed to the processor only
					// when the scope has one registered.
					DriverMigrationProcessor processor =
						scope.IsRegistered<IMigrateHandlerFunctions>()
							? new DriverMigrationProcessor(dbContextFactory, _driverSchema,
								scope.Resolve<IMigrateHandlerFunctions>(), scope)
							: new DriverMigrationProcessor(dbContextFactory, _driverSchema, scope);
					// Stays null when no migration is required, which later skips both the
					// migration step and the "after" snapshot.
					DriverSnapshot preInstallationSnapshot = null;
					if (processor.RequiresMigration)
					{
						SupervisorLog.Info("Creating a snapshot", nameof(Install));
						preInstallationSnapshot = snapshotBuilder.Build("before");
						if (processor.PreInstallRequiresMigration)
						{
							// This receives the outer container rather than the transactional
							// scope.
							processor.RunPreInstallation(preInstallationSnapshot, _container);
						}
					}

					SupervisorLog.Info("  Registering Driver Types", nameof(Install));
					var registrationService = new DriverRegistrationService(dbContextFactory, _driverSchema);
					registrationService.RunRegistration(forceUpdate);
					// Migration runs after type registration and uses the state captured before
					// installation.
					if (preInstallationSnapshot != null)
					{
						if (processor.NodesRequireMigration)
							preInstallationSnapshot.DumpToFile();
						processor.RunMigration(preInstallationSnapshot);
					}

					// Commit happens before the "after" snapshot, so a failure building it is
					// still caught but does not roll back the committed transaction.
					transaction.Commit();
					committed = true;

					if (preInstallationSnapshot != null &&
					    processor.NodesRequireMigration)
					{
						var snapshot = snapshotBuilder.Build("after");
						snapshot?.DumpToFile();
					}
				}
				catch
				{
					// Rethrowing keeps the original exception for the caller.
					if (!committed)
						transaction.Rollback();
					throw;
				}
			}
		}
	}
}
