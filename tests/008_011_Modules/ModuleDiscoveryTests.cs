/*
 * The test runs in an AppDomain of its own. It calls Driver's private LocateDynamicModules and
 * expects four module loaders from assemblies other than the driver core. It then builds a
 * container the way a launch does, from in-memory data, the reserved driver schema and a NullLog.
 * Five change handlers for Door are added through DriverBehaviourWriter and the four modules are
 * initialised. The managers from ManagerAggregator must then make one task per handler kind for
 * Door and none for string, which has no handlers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Autofac;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.Drivers;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Tests.Driver.Core;
using Xunit;
using CoreDriver = Solrovia.Unison.Driver.Core.Drivers.Driver;

namespace Tests.Modules
{
    public class ModuleDiscoveryTests
    {
        private class Door { }

        /// <summary>
        /// One object fills three roles: context info, restart requestor and node essence. Node 11
        /// at 10\11\ lies under root 10, matching the Node row in the data.
        /// </summary>
        private class Info : IDriverContextInfo, IDriverRestartRequestor, INodeEssence
        {
            public int DriverTypePk => 1;
            public int DriverPk => 2;
            public int RootNodePk => 10;
            public string RootNodeName => "Root";
            public string RootTreePath => @"10\";
            public string DebugName => "Root (10)";
            public int ServerPk => 3;
            public string DriverName => "Test";
            public Guid DriverTypeId => Guid.Empty;
            public CultureInfo Culture => CultureInfo.InvariantCulture;
            public string UnisonConnectionString => "Data Source=127.0.0.1";
            public void RequestRestart() { }
            public int Pk => 11;
            public long Version => 1;
            public string TreePath => @"10\11\";
            public bool Enabled => true;
            public bool IsDeleted => false;
        }

        [Fact]
        public void Discovery_LoadsEachModule_WhoseManagerMakesTasksForRegisteredHandlers() => DriverContainerTests.InOwnAppDomain(DiscoverAndRegisterHandlers);

        private static void DiscoverAndRegisterHandlers()
        {
            // The method is private and is invoked by reflection; it returns every loader found,
            // including the core assembly's own.
            var loaders = (List<IDriverModuleLoader>)typeof(CoreDriver)
                .GetMethod("LocateDynamicModules", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new CoreDriver(), null);
            // Loaders are kept by type name and by assembly outside the core. The assert sorts
            // assembly names, so discovery order does not matter.
            var modules = loaders.Where(l => l.GetType().Name == "ModuleLoader" && l.GetType().Assembly != typeof(CoreDriver).Assembly).ToList();
            Assert.Equal(new[] { "Solrovia.Unison.Driver.AccessControl", "Solrovia.Unison.Driver.Alarms", "Solrovia.Unison.Driver.CardProfiles", "Solrovia.Unison.Driver.Schedules" },
                         modules.Select(m => m.GetType().Assembly.GetName().Name).OrderBy(n => n));

            // The container as Driver.Launch builds it, with data and schema made here.
            var info = new Info();
            var cb = new ContainerBuilder();
            cb.RegisterModule(new CoreServicesModule(info.UnisonConnectionString, "10"));
            cb.RegisterModule(new DriverServicesModule(info, info));
            // Every loader, core included, goes into the container, but only the four kept above
            // are initialised later.
            loaders.ForEach(l => cb.RegisterModule(l));
            cb.RegisterInstance(new FakeUnisonData().With(new Node { Pk = 11, TreePath = info.TreePath })).As<IUnisonDataContextFactory>();
            cb.RegisterInstance(ReservedDriver.DriverSchema).As<DriverSchema>();
            cb.RegisterInstance(new NullLog()).As<IDriverLogger>();
            var container = cb.Build();

            // Handlers registered the way a driver behaviour does (SSMS: writer.AlarmChangeHandler...).
            var writer = new DriverBehaviourWriter(container);
            var handlers = new ContainerBuilder();
            // The writer's private builder is swapped for a fresh one, so handler registrations
            // collect apart. Update then adds them to the container that has already been built.
            typeof(DriverBehaviourWriter).GetField("_containerBuilder", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(writer, handlers);
            writer.AccessControlChangeHandler<Door>(h => { });
            writer.AlarmChangeHandler<Door>(h => { });
            writer.CardProfileChangeHandler<Door>(h => { });
            writer.ScheduleChangeHandler<Door>(h => { });
            writer.CalendarChangeHandler<Door>(h => { });
            // This is done before the modules are initialised, so the handlers are already in the
            // container when that happens.
            handlers.Update(container);

            modules.ForEach(m => m.Initialise(container));

            var managers = container.Resolve<ManagerAggregator>().ToList();
            // Task type names carry the generic arity suffix `1 and are sorted before they are
            // compared.
            var tasks = managers.SelectMany(m => m.RegisterHandler<Door>(info)).Select(t => t.GetType().Name).OrderBy(n => n);
            Assert.Equal(new[] { "AccessControlChangeHandlerTask`1", "AlarmChangeHandlerTask`1", "CalendarChangeHandlerTask`1", "CardProfileChangeHandlerTask`1", "ScheduleChangeHandlerTask`1" }, tasks);
            Assert.Empty(managers.SelectMany(m => m.RegisterHandler<string>(info)));
        }
    }
}
