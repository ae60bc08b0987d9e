/*
 * Two jobs that touch the main database are checked, each on a fresh SqlServerStandIn. The About
 * dialog test seeds Node and DeviceServer rows and reads the dialog's private combo box by
 * reflection. The setup test runs SSMS.Driver.exe as its own process through ShellTests.Run,
 * twice. It compares the node types the first run registered with the ones the in-process schema
 * declares. It then checks that the second, forced run leaves the total and deleted row counts of
 * every registration table unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Data.Context;
using Solrovia.Unison.Driver.Core.Shell;
using SSMS.Schema;
using Xunit;

namespace Tests.Driver.Core
{
    /// <summary>The jobs that read and write the platform's main database, against the SQL Server stand-in.</summary>
    public class MainDatabaseTests
    {
        /// <summary>
        /// Counts queries each of these tables for IsDeleted, so every table listed must have that
        /// column.
        /// </summary>
        private static readonly string[] RegistrationTables =
        {
            "DeviceType", "TermTemplate", "Icon", "NodeType", "NodeTypeParamDesc", "Event", "EventValueDesc", "Method",
            "MethodParamDesc", "UserDataField", "ManualNodeType", "NodeTypeEvent", "NodeTypeMethod", "TermTemplateConfig"
        };

        [Fact]
        public void AboutDialogListsTheLiveDeviceServersDefaultFirst()
        {
            // North is live and not default, Main is live and default, and Old is deleted. So the
            // expected list is Main then North: default first, deleted server left out. ServerPK 2
            // is Main's node pk.
            const string servers = @"
INSERT INTO Node (pk, Device_fk, NodeType_fk, Name, Description, Label, FullName, TreePath, NodeFlags, Init, Enabled,
                  MethodCallCauseMode, DesignerGroup, ChangeFlags, IsDeleted)
VALUES (1, 1, 1, N'North', N'', N'North', N'North', '1', 0, 0, 1, 0, '', 0, 0),
       (2, 1, 1, N'Main', N'', N'Main', N'Main', '2', 0, 0, 1, 0, '', 0, 0),
       (3, 1, 1, N'Old', N'', N'Old', N'Old', '3', 0, 0, 1, 0, '', 0, 0);
INSERT INTO DeviceServer (IsDefault, Node_fk, TimeoutSeconds, IsDeleted, ChangeFlags)
VALUES (0, 1, 30, 0, 0), (1, 2, 30, 0, 0), (0, 3, 30, 1, 0);";
            using (var db = new SqlServerStandIn(servers))
            using (var dialog = new AboutDevice(new UnisonDataContextFactory(db.ConnectionString, "Tests")))
            {
                // cbServer is private and is read by reflection, so renaming that field breaks
                // this test, not the build.
                var list = (ComboBox)typeof(AboutDevice).GetField("cbServer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);

                Assert.Equal(new[] { "Main", "North" }, list.Items.Cast<string>());
                Assert.Equal(2, dialog.ServerPK);
            }
        }

        [Fact]
        public void SetupRegistersTheSsmsDriverTypesAndAForcedSetupAddsNone()
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SSMS.Driver.exe");
            var info = new SsmsDriverInformation();
            // The schema is built in this process from the same builder and info the exe uses. Its
            // decorations' node type ids are the set the setup run must write.
            var schema = new DriverSchemaWriter(new SSMSDriverSchemaBuilder(), info, null).Build(false);
            using (var db = new SqlServerStandIn())
            {
                // The connection string travels as one argument, because Run wraps each argument
                // in quotes.
                var mainDb = "--MainDB=" + db.ConnectionString;

                var first = ShellTests.Run(exe, "--setup", mainDb);

                Assert.True(first.Code == 0, first.Output + first.Error);
                // Only live node types under the live device type whose DeviceTypeID is the driver
                // info's Id are counted.
                var nodeTypes = db.Rows("SELECT nt.NodeTypeID FROM NodeType nt JOIN DeviceType dt ON nt.DeviceType_fk = dt.pk " +
                                        "WHERE dt.DeviceTypeID = @id AND dt.IsDeleted = 0 AND nt.IsDeleted = 0", new SqlParameter("@id", info.Id));
                Assert.Equal(schema.NodeTypeRepository.Decorations.Select(d => d.Decoration.NodeTypeId).OrderBy(id => id),
                    nodeTypes.Select(r => (int)r[0]).OrderBy(id => id));
                // Each entry is one row of two values for a table, the total rows and the rows
                // marked deleted, in RegistrationTables order. Equal lists afterwards mean the
                // forced setup neither added rows nor soft-deleted any.
                List<object[]> Counts() => RegistrationTables.Select(t => db.Rows($"SELECT COUNT(*), COUNT(CASE WHEN IsDeleted = 1 THEN 1 END) FROM {t}")[0]).ToList();
                var counts = Counts();

                var again = ShellTests.Run(exe, "--setup", "--force", mainDb);

                Assert.True(again.Code == 0, again.Output + again.Error);
                Assert.Equal(counts, Counts());
            }
        }
    }
}
