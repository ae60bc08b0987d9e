/*
 * DriverContextInfo is built from migration rows, and the driver's root must be its one live
 * top-level node. A deleted former root and a child row are present to show neither is chosen. The
 * driver and driver type pks are read from the row dictionaries.
 */
using System;
using System.Collections.Generic;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Drivers;
using Solrovia.Unison.Driver.Migration;
using Xunit;

namespace Tests.Driver.Nodes
{
    public class MigrationRowTests
    {
        /// <summary>
        /// These supervisor values are passed through but not asserted here.
        /// </summary>
        private class Supervisor : ISupervisorContextInfo
        {
            public int ServerPk => 1;
            public string DriverName => "test";
            public Guid DriverTypeId => Guid.Empty;
            public System.Globalization.CultureInfo Culture => System.Globalization.CultureInfo.InvariantCulture;
            public string UnisonConnectionString => string.Empty;
        }

        /// <summary>
        /// Parent_fk is DBNull for a top-level node. The row carries no params, data, relations or
        /// references, and its TreePath is "/pk/".
        /// </summary>
        private static NodeRow Node(int pk, object parent, bool deleted, string name)
        {
            var values = new Dictionary<string, object> { { "pk", pk }, { "Parent_fk", parent }, { "IsDeleted", deleted }, { "Name", name }, { "TreePath", "/" + pk + "/" } };
            return new NodeRow(values, null, new List<NodeParamRow>(), new List<NodeDataRow>(), new List<NodeRelationRow>(), new List<NodeReferenceRow>());
        }

        [Fact]
        public void TheDriverContextOfAMigratedDriverIsRootedAtItsLiveTopLevelNode()
        {
            // The driver type row and the driver row's DeviceType_fk both hold 4, so DriverTypePk
            // is 4 from either one.
            var driverType = new DriverTypeRow(new Dictionary<string, object> { { "pk", 4 } });
            // Node 10 is top-level but deleted, and node 11 has a parent, so node 12 is the only
            // candidate, though not the first in the list.
            var driver = new DriverRow(driverType, new List<NodeRow>
            {
                Node(10, DBNull.Value, true, "old root"),
                Node(11, 12, false, "child"),
                Node(12, DBNull.Value, false, "root"),
            }, new Dictionary<string, object> { { "PK", 7 }, { "DeviceType_fk", 4 } });

            var info = new DriverContextInfo(new Supervisor(), driver);

            Assert.Equal(12, info.RootNodePk);
            Assert.Equal("root", info.RootNodeName);
            Assert.Equal(7, info.DriverPk);
            Assert.Equal(4, info.DriverTypePk);
        }
    }
}
