/*
 * Lets an optional IMigrationBehaviourBuilder add migration registrations to an Autofac
 * ContainerBuilder. Build does nothing when there is no builder. Otherwise it stores the
 * ContainerBuilder and lets the builder call MigrationHandler, which fills a
 * MigrateHandlerFunctions through the caller's delegate and registers it as
 * IMigrateHandlerFunctions.
 */
using Autofac;
using Solrovia.Unison.Driver.Migration;
using Solrovia.Unison.Driver.Migration.Engine;
using System;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    internal class DriverMigrationBehaviourWriter : IMigrationBehaviourWriter
    {
        private readonly IMigrationBehaviourBuilder _behaviour;
        private ContainerBuilder _containerBuilder;

        public DriverMigrationBehaviourWriter()
        {
            _behaviour = null;
        }

        public DriverMigrationBehaviourWriter(IMigrationBehaviourBuilder behaviour)
        {
            _behaviour = behaviour;
        }

        internal void Build(ContainerBuilder cb)
        {
            if (_behaviour == null) return;

            _containerBuilder = cb;

            _behaviour.Build(this);
        }

        public void MigrationHandler(Action<IMigrateHandlerFunctions> handler)
        {
            var functions = new MigrateHandlerFunctions();
            handler(functions);
            _containerBuilder.RegisterInstance(functions).As<IMigrateHandlerFunctions>();
        }
    }
}
