/*
 * Runs the migration callbacks a driver supplies when it is installed, against the database
 * reached through the data context factory. The three-argument constructor leaves every handler
 * null, so RequiresMigration is false. The four-argument one copies the pre-install,
 * profile-access and node handlers from IMigrateHandlerFunctions. RunPreInstallation and
 * MigrateNodes loop over the snapshot's drivers and give the handler a per-driver context from
 * GetMigrationContext, which resolves id resolvers from nested Autofac scopes and loads that
 * driver's node tree. RunMigration handles profile access before nodes, and node migration ends by
 * clearing legacy relations for one driver type.
 */
using Autofac;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.Drivers;
using Solrovia.Unison.Driver.Migration;
using Solrovia.Unison.Driver.Migration.Engine;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Node.Modifier;
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Linq;

namespace Solrovia.Unison.Driver.Core.Installation
{
    internal class DriverMigrationProcessor
    {
        private readonly IUnisonDataContextFactory _dbFactory;
        private readonly DriverSchema _driverSchema;
        private readonly ILifetimeScope _container;
        /// <summary>
        /// A null handler turns off its step through the matching RequiresMigration property.
        /// </summary>
        private readonly Action<IProfileAccessMigrationContext> _migrateProfileAccessHandler;
        private readonly Action<IDriverMigrationContext> _migrateNodes;
        private readonly Func<IDriverMigrationContext, bool> _migratePreInstall;

        public bool RequiresMigration => NodesRequireMigration || ProfileAccessRequiresMigration || PreInstallRequiresMigration;
        public bool NodesRequireMigration => _migrateNodes is not null;
        public bool ProfileAccessRequiresMigration => _migrateProfileAccessHandler is not null;
        public bool PreInstallRequiresMigration => _migratePreInstall is not null;

        public DriverMigrationProcessor(IUnisonDataContextFactory dbFactory, DriverSchema schema, ILifetimeScope container)
        {
            _dbFactory = dbFactory;
            _driverSchema = schema;
            _container = container;
        }

        public DriverMigrationProcessor(IUnisonDataContextFactory dbFactory, DriverSchema schema, IMigrateHandlerFunctions migrationFunctions, ILifetimeScope container) : this(dbFactory, schema, container)
        {
            _migrateProfileAccessHandler = migrationFunctions.MigrateProfileAccess;
            _migrateNodes = migrationFunctions.Migrate;
            _migratePreInstall = migrationFunctions.PreInstall;
        }

        /// <summary>
        /// Does nothing for a null snapshot or when there is no pre-install handler. Each driver
        /// gets its own new data context, and that context is saved only when the handler returns
        /// true, so a handler returning false leaves that driver's edits unsaved. Scopes are built
        /// from the container argument, not the one held by the processor.
        /// </summary>
        public void RunPreInstallation(Migration.Engine.DriverSnapshot driverSnapshot, ILifetimeScope container)
        {
            if (driverSnapshot is null)
            {
                return;
            }

            if (!PreInstallRequiresMigration)
            {
                return;
            }

            foreach (var driver in driverSnapshot.Drivers)
            {
                var ctx = _dbFactory.NewContext();
                var migrationCtx = GetMigrationContext(ctx, driver, container);

                if (_migratePreInstall.Invoke(migrationCtx))
                {
                    ctx.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Profile access runs before nodes, and each step is skipped when its handler is null.
        /// </summary>
        public void RunMigration(Migration.Engine.DriverSnapshot driverSnapshot)
        {
            if (ProfileAccessRequiresMigration)
            {
                MigrateProfileAccess(driverSnapshot);
            }

            if (NodesRequireMigration)
            {
                MigrateNodes(driverSnapshot, _container);
            }
        }

        private void MigrateProfileAccess(Migration.Engine.DriverSnapshot driverSnapshot)
        {
            SupervisorLog.Info("  Migrating Driver - Profile Access", nameof(MigrateProfileAccess));

            // The context carries the snapshot's driver type row and its current profile access,
            // and a modifier built from the factory and schema through which the handler writes
            // changes.
            var context = new ProfileAccessMigrationContext
            {
                DriverTypeRow = driverSnapshot.DriverType,
                ProfileAccess = driverSnapshot.ProfileAccess,
                Modifier = new ProfileAccessModifier(_dbFactory, _driverSchema)
            };
            _migrateProfileAccessHandler?.Invoke(context);
        }

        /// <summary>
        /// The root is the node row whose Parent_fk is DBNull and that isn't marked deleted; First
        /// throws if there is no such row. A child scope registers a DriverContextInfo built from
        /// this driver, plus a dependency resolver. The DriverBehaviourWriter resolved there
        /// configures a further scope through its Build method, and the schedule and card profile
        /// id resolvers come from that innermost scope.
        /// </summary>
        private DriverMigrationContext GetMigrationContext(IUnisonDataContext ctx, DriverRow driver, ILifetimeScope container)
        {
            var root = driver.NodeRows.First(n => n["Parent_fk"] == System.DBNull.Value && !(bool)n["IsDeleted"]);
            using var childScope = container.BeginLifetimeScope(cb =>
            {
                cb.RegisterType<DriverContextInfo>().As<IDriverContextInfo>().WithParameter(TypedParameter.From(driver));
                cb.RegisterType<Common.Dependency.DependencyResolver>().As<Common.Dependency.IDependencyResolver>();
            });

            var writer = childScope.Resolve<DriverBehaviourWriter>();

            using var driverScope = childScope.BeginLifetimeScope(writer.Build);

            // The node snapshot and the modifier factory each build their own node type cache, and
            // both use the resolvers from the driver scope.
            var nodeData = GetNodeSnapshot(_dbFactory, (int)root["pk"], driverScope.Resolve<IdResolvers.IScheduleIdResolver>(), driverScope.Resolve<IdResolvers.ICardProfileIdResolver>());
            var nodeModifier = GetNodeModifier(_dbFactory, driverScope.Resolve<IdResolvers.IScheduleIdResolver>(), driverScope.Resolve<IdResolvers.ICardProfileIdResolver>());
            var nodeDataProvider = new NodeDataProviderFactory(_dbFactory);

            SupervisorLog.Info($"Migrating {root["Name"]} #{root["pk"]}", nameof(GetMigrationContext));

            // Handler writes go through ctx, the data context supplied by the caller.
            return new DriverMigrationContext(ctx)
            {
                Nodes = nodeData,
                Schema = _driverSchema,
                Snapshot = driver,
                ScheduleIdResolver = driverScope.Resolve<IdResolvers.IScheduleIdResolver>(),
                NodeModifier = nodeModifier,
                NodeDataProvider = nodeDataProvider,
                MigrationLog = SupervisorLog.Channel
            };
        }

        /// <summary>
        /// Each driver gets a fresh data context, and this method does not save it. After every
        /// driver is done, legacy relations are cleared on a separate, disposed context, keyed by
        /// the driver type pk of the last driver in the snapshot. Nothing is cleared for an empty
        /// snapshot.
        /// </summary>
        private void MigrateNodes(Migration.Engine.DriverSnapshot driverSnapshot, ILifetimeScope container)
        {
            SupervisorLog.Info($"  Migrating Driver - Nodes", nameof(MigrateNodes));

            foreach (var driver in driverSnapshot.Drivers)
            {
                var ctx = _dbFactory.NewContext();
                _migrateNodes?.Invoke(
                    GetMigrationContext(ctx, driver, container)
                );
            }

            if (driverSnapshot.Drivers.Any())
            {
                var driverPk = driverSnapshot.Drivers.Last().DriverTypeRow.Pk;
                using var cleanContext = _dbFactory.NewContext();
                cleanContext.ClearLegacyRelations(driverPk);
            }
        }

        /// <summary>
        /// Loads the node tree below rootPk. InstallMode is set on the creator before LoadNodes
        /// runs, so the nodes are created in install mode. The loggers come from the processor's
        /// own container, not from the driver scope.
        /// </summary>
        private Node.INodeSnapshot GetNodeSnapshot(IUnisonDataContextFactory factory, int rootPk, IdResolvers.IScheduleIdResolver scheduleIdResolver, IdResolvers.ICardProfileIdResolver cardProfileIdResolver)
        {
            var nodeTypeCache = new Loading.UnisonNodeTypeResolver().InitialiseCache(factory, _driverSchema, true);
            var nodeCreator = new Loading.UnisonNodeCreator(nodeTypeCache, _driverSchema, scheduleIdResolver, cardProfileIdResolver, _container.Resolve<Common.Logger.IDriverLogger>());
            var loader = new Loading.UnisonNodeLoader(factory, nodeCreator, _container.Resolve<Common.Logger.IDriverLogger>());

            nodeCreator.InstallMode = true;

            return loader.LoadNodes(rootPk);
        }

        private Node.Modifier.INodeModifierFactory GetNodeModifier(IUnisonDataContextFactory factory, IdResolvers.IScheduleIdResolver scheduleIdResolver, IdResolvers.ICardProfileIdResolver cardProfileIdResolver)
        {
            var nodeTypeCache = new Loading.UnisonNodeTypeResolver().InitialiseCache(factory, _driverSchema, true);

            return new NodeModifierFactory(factory, nodeTypeCache, scheduleIdResolver, cardProfileIdResolver);
        }
    }
}
