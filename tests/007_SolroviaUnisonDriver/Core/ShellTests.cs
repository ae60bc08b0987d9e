/*
 * The driver shell is checked at two levels: which mode an argument set selects, and how driver
 * exes behave as real processes. ModeOf builds a shell from the arguments and reads the type name
 * of its private _behaviour. Run starts an exe (through mono when the Mono runtime is present) and
 * returns its exit code and both output streams. RunHost emits a small host exe whose Main calls
 * HostMain, runs it with Run, then deletes the exe and its config. HostMain registers driver info
 * and a schema builder but no behaviour builder, and the validation test expects that gap to end
 * the run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Core.Shell;
using Xunit;

namespace Tests.Driver.Core
{
    public class ShellTests
    {
        /// <summary>
        /// The mode test uses this with other flags to select the installer and driver shells; the
        /// host test passes it next to --driverinfo.
        /// </summary>
        private const string MainDb = "--MainDB=Data Source=127.0.0.1;Initial Catalog=Unison;Integrated Security=True";

        /// <summary>
        /// This is registered by HostMain as the host's IDriverInfo.
        /// </summary>
        public class TestInfo : IDriverInfo
        {
            public Guid Id { get; } = new Guid("0f3b7c8e-6a3d-4d0a-9d51-3c2f7e1a9b44");
            public string Name => "Test Driver";
        }

        /// <summary>
        /// The builder writes nothing: the host only needs one registered.
        /// </summary>
        public class TestSchemaBuilder : IDriverSchemaBuilder
        {
            public void Build(IDriverSchemaWriter writer) { }
        }

        private static string ModeOf(params string[] args)
        {
            var shell = ShellFactory.CreateShellFromArgs(args);
            // _behaviour is private, so renaming it fails the tests at run time, not at build
            // time.
            var behaviour = shell.GetType().GetField("_behaviour", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shell);
            return behaviour.GetType().Name;
        }

        [Fact]
        public void EachArgumentSetPicksItsMode()
        {
            // With no arguments, or with --about alone, the shell is AppShell. When --about comes
            // with --driverinfo, --driverinfo decides the mode.
            Assert.Equal("AppShell", ModeOf());
            Assert.Equal("AppShell", ModeOf("--about"));
            Assert.Equal("InfoShell", ModeOf("--driverinfo", "--about"));
            Assert.Equal("InstallerShell", ModeOf("--setup", "--force", MainDb));
            Assert.Equal("DriverShell", ModeOf(MainDb, "--ServerPK=3", "--ParentProcess=42"));
        }

        /// <summary>
        /// Main of a host exe (the shell reads the entry assembly, which a test runner does not
        /// have): registers all but the behaviour builder.
        /// </summary>
        public static int HostMain(string[] args)
        {
            // The value shell.Run returns becomes the host process's exit code through the emitted
            // Main.
            var shell = UnisonDriverMain.ResolveDriver(args);
            shell.DependencyRegister.RegisterType<TestInfo>().As<IDriverInfo>();
            shell.DependencyRegister.RegisterType<TestSchemaBuilder>().As<IDriverSchemaBuilder>();
            return shell.Run();
        }

        private static string EmitHost(string dir)
        {
            // The current process id goes into the file name, so two test processes at once write
            // different exes.
            var name = "DriverShellHost" + Process.GetCurrentProcess().Id;
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, dir);
            var type = assembly.DefineDynamicModule(name, name + ".exe").DefineType("Program", TypeAttributes.Public);
            var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(int), new[] { typeof(string[]) });
            var il = main.GetILGenerator();
            // The emitted Main pushes its args, calls HostMain and returns its int, which is the
            // whole body.
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(ShellTests).GetMethod(nameof(HostMain)));
            il.Emit(OpCodes.Ret);
            // The type must be created before the assembly can be saved.
            type.CreateType();
            // The entry point makes the saved file a console exe, giving the shell the entry
            // assembly a test runner lacks.
            assembly.SetEntryPoint(main, PEFileKinds.ConsoleApplication);
            assembly.Save(name + ".exe");
            // The host gets the same configuration file the test assembly runs with.
            File.Copy(Path.Combine(dir, "Tests.dll.config"), Path.Combine(dir, name + ".exe.config"), true);
            return Path.Combine(dir, name + ".exe");
        }

        private static (int Code, string Output, string Error) RunHost(params string[] args)
        {
            // The exe is written into the test directory, so it can load Tests.dll, where HostMain
            // lives, and the driver assemblies next to it.
            var exe = EmitHost(AppDomain.CurrentDomain.BaseDirectory);
            try
            {
                return Run(exe, args);
            }
            finally
            {
                // Both files are deleted in finally, so a failing run leaves neither behind.
                File.Delete(exe);
                File.Delete(exe + ".config");
            }
        }

        internal static (int Code, string Output, string Error) Run(string exe, params string[] args)
        {
            // The Mono.Runtime type exists only under Mono; there the exe is passed as the first
            // argument to mono instead of being started directly.
            var mono = Type.GetType("Mono.Runtime") != null;
            var arguments = string.Join(" ", args.Select(a => "\"" + a + "\""));
            var start = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + arguments : arguments)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                // Both streams start draining before the wait, so a child that fills one pipe
                // cannot stall while the test waits on it.
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEndAsync();
                // The cap is 300000 ms, five minutes. On timeout the child is killed and waited
                // for, and -1 is returned with a note before the error text.
                if (!process.WaitForExit(300000))
                {
                    process.Kill();
                    process.WaitForExit();
                    return (-1, output.Result, "The driver did not exit. " + error.Result);
                }
                return (process.ExitCode, output.Result, error.Result);
            }
        }

        [Fact]
        public void SsmsDriverInfoPrintsIdNameAndVersion()
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SSMS.Driver.exe");
            var info = new SSMS.Schema.SsmsDriverInformation();

            var result = Run(exe, "--driverinfo");

            Assert.True(result.Code == 0, result.Error);
            // Output must match exactly, Id|Name|Version with the version read from the exe file,
            // so any extra text or newline fails.
            Assert.Equal($"{info.Id}|{info.Name}|{AssemblyName.GetAssemblyName(exe).Version}", result.Output);
        }

        [Fact]
        public void MissingBehaviourBuilderFailsValidation()
        {
            var result = RunHost("--driverinfo", MainDb);

            // Exit code 9 with both streams empty is what this test expects when the behaviour
            // builder is missing.
            Assert.True(result.Code == 9, result.Error);
            Assert.Equal(string.Empty, result.Output);
            Assert.Equal(string.Empty, result.Error);
        }
    }
}
