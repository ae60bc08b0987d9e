using System;
using System.IO;
using System.Reflection;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Core.Shell;
using Xunit;

namespace Tests.Driver.Core
{
    public class ShellTests
    {
        private const string MainDb = "--MainDB=Data Source=127.0.0.1;Initial Catalog=Unison;Integrated Security=True";

        public class TestInfo : IDriverInfo
        {
            public Guid Id { get; } = new Guid("0f3b7c8e-6a3d-4d0a-9d51-3c2f7e1a9b44");
            public string Name => "Test Driver";
        }

        public class TestSchemaBuilder : IDriverSchemaBuilder
        {
            public void Build(IDriverSchemaWriter writer) { }
        }

        public class TestBehaviourBuilder : IDriverBehaviourBuilder
        {
            public void Build(IDriverBehaviourWriter writer) { }
        }

        private static string ModeOf(params string[] args)
        {
            var shell = ShellFactory.CreateShellFromArgs(args);
            var behaviour = shell.GetType().GetField("_behaviour", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shell);
            return behaviour.GetType().Name;
        }

        [Fact]
        public void EachArgumentSetPicksItsMode()
        {
            Assert.Equal("AppShell", ModeOf());
            Assert.Equal("AppShell", ModeOf("--about"));
            Assert.Equal("InfoShell", ModeOf("--driverinfo", "--about"));
            Assert.Equal("InstallerShell", ModeOf("--setup", "--force", MainDb));
            Assert.Equal("DriverShell", ModeOf(MainDb, "--ServerPK=3", "--ParentProcess=42"));
        }

        private static (int Code, string Output) RunCapturingConsole(Func<int> run)
        {
            var previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                return (run(), output.ToString());
            }
            finally
            {
                Console.SetOut(previous);
            }
        }

        [Fact]
        public void DriverInfoPrintsIdNameAndVersion()
        {
            var result = RunCapturingConsole(() =>
                UnisonDriverMain.Run<TestInfo, TestSchemaBuilder, TestBehaviourBuilder>(new[] { "--driverinfo", MainDb }));

            Assert.Equal(0, result.Code);
            var parts = result.Output.Split('|');
            Assert.Equal(3, parts.Length);
            Assert.Equal(new TestInfo().Id, Guid.Parse(parts[0]));
            Assert.Equal("Test Driver", parts[1]);
            Assert.Equal(Assembly.GetEntryAssembly().GetName().Version, Version.Parse(parts[2]));
        }

        [Fact]
        public void MissingBehaviourBuilderFailsValidation()
        {
            var result = RunCapturingConsole(() =>
            {
                var shell = UnisonDriverMain.ResolveDriver(new[] { "--driverinfo", MainDb });
                shell.DependencyRegister.RegisterType<TestInfo>().As<IDriverInfo>();
                shell.DependencyRegister.RegisterType<TestSchemaBuilder>().As<IDriverSchemaBuilder>();
                return shell.Run();
            });

            Assert.Equal(9, result.Code);
            Assert.Equal(string.Empty, result.Output);
        }
    }
}
