using System;
using System.Data.SqlClient;
using System.Reflection;
using Autofac;
using Solrovia.Unison.Common.Dependency;
using Solrovia.Unison.Common.Reserved.Command;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.AccessControl;
using Solrovia.Unison.Driver.Alarms;
using Solrovia.Unison.Driver.CardProfiles;
using Solrovia.Unison.Driver.Command;
using Solrovia.Unison.Driver.Core.Drivers;
using Solrovia.Unison.Driver.Core.Supervisors;
using Solrovia.Unison.Driver.Lifetime;
using Solrovia.Unison.Driver.Node;
using SSMS.Schema.Nodes;
using Xunit;

namespace Tests.Driver.Core
{
    public class DriverContainerTests
    {
        /// <summary>
        /// Runs a test body in an AppDomain of its own, as DriverMonitorTask runs each driver.
        /// Driver.LocateDynamicModules reads the types of every assembly in its domain, and other
        /// tests build dynamic assemblies in the test domain as they run (the shell test's host,
        /// WCF and EF proxies): a type not yet finished there makes that read throw.
        /// </summary>
        internal static void InOwnAppDomain(CrossAppDomainDelegate body)
        {
            var domain = AppDomain.CreateDomain(body.Method.Name, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("body", body);
                domain.DoCallBack(RunBody);
                var failure = (string)domain.GetData("failure");
                Assert.True(failure == null, failure);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>Assert's exceptions do not cross domains: the failure comes back as text.</summary>
        private static void RunBody()
        {
            try
            {
                ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("body"))();
            }
            catch (Exception e)
            {
                AppDomain.CurrentDomain.SetData("failure", e.ToString());
            }
        }

        /// <summary>
        /// The SSMS driver's own container, as Driver.Launch builds it in a driver's AppDomain from
        /// the types SSMS.Driver's Main registers: schema and behaviour go in without a database,
        /// and the first thing that fails is the database connection.
        /// </summary>
        [Fact]
        public void SsmsDriverContainerBuildsUpToTheDatabase() => InOwnAppDomain(LaunchTheSsmsDriver);

        private static void LaunchTheSsmsDriver()
        {
            var shell = UnisonDriverMain.ResolveDriver(new[] { "--MainDB=Data Source=127.0.0.1;Initial Catalog=Unison;Integrated Security=True;Connect Timeout=1" });
            shell.DependencyRegister.RegisterType<SSMS.Schema.SsmsDriverInformation>().As<IDriverInfo>();
            shell.DependencyRegister.RegisterType<SSMS.Schema.SSMSDriverSchemaBuilder>().As<IDriverSchemaBuilder>();
            shell.DependencyRegister.RegisterType<SSMS.Driver.SsmsDriverBehaviour>().As<IDriverBehaviourBuilder>();
            var types = ((IViewableTypeDependencyRegister)shell.DependencyRegister).CurrentRegistrations;
            var root = new Solrovia.Unison.Model.Entities.Node { Pk = 5, Name = "SSMS", DeviceFk = 2, Device = new Solrovia.Unison.Model.Entities.Device { DeviceTypeFk = 1 } };
            var info = new DriverContextInfo(new SupervisorContextInfo(shell.Arguments, new SSMS.Schema.SsmsDriverInformation()), root);
            var driver = new Solrovia.Unison.Driver.Core.Drivers.Driver();
            try
            {
                var error = Record.Exception(() => driver.Launch(info, new DriverMonitorTask(types, info, null), types));
                while (error?.InnerException != null) error = error.InnerException;
                Assert.IsType<SqlException>(error);

                var container = (ILifetimeScope)typeof(Solrovia.Unison.Driver.Core.Drivers.Driver)
                    .GetField("_container", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(driver);
                Assert.NotNull(container.Resolve<DriverSchema>().GetNodeTypeId<SsmsServer>());
                Assert.True(container.IsRegistered<ILifetimeHandler<SsmsServer>>());
                Assert.True(container.IsRegistered<INodeChangeHandler<SsmsServer>>());
                Assert.True(container.IsRegistered<IAccessControlChangeHandler<SsmsServer>>());
                Assert.True(container.IsRegistered<IAlarmChangeHandler<SsmsServer>>());
                Assert.True(container.IsRegistered<ICardProfileChangeHandler<SsmsServer>>());
                Assert.True(container.IsRegistered<ICommandHandler<CardWizard, SsmsServer>>());
                Assert.True(container.IsRegistered<ICommandHandler<SSMS.Schema.Commands.UnlockDoorCommand, Reader>>());
            }
            finally
            {
                driver.Shutdown();
            }
        }
    }
}
