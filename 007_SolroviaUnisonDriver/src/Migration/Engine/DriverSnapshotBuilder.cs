/*
 * Reads one device type and the configuration that hangs off it from a SQL Server database, using
 * the caller's connection and transaction, and assembles it into an in-memory DriverSnapshot.
 * Build clears nine cached DataTables and loads the device type row first, because every later
 * query filters on its Pk. It then fills one table per entity type with non-deleted rows.
 * PopulateSnapshot walks the devices, and for each device its nodes, looking up child rows by
 * foreign key in the cached tables and copying every column into name/value dictionaries that the
 * row classes wrap.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Solrovia.Unison.Driver.Migration.Engine
{
    /// <summary>
    /// Build a snapshot of the driver type and all associated driver configuration from the unison database.
    /// </summary>
    class DriverSnapshotBuilder
    {
        /// <summary>
        /// Every adapter command below is enlisted in this transaction, which SqlClient requires
        /// when the connection has a pending local transaction.
        /// </summary>
        readonly SqlTransaction _tran;
        readonly SqlConnection _connection;
        /// <summary>
        /// This is compared only with DeviceType.DeviceTypeID; all later queries use the integer Pk
        /// taken from _driverTypeRow instead.
        /// </summary>
        readonly Guid _driverTypeId;
        /// <summary>
        /// This stays null until LoadDriverType finds a row. Every other Load method dereferences
        /// its Pk, so none of them may run before LoadDriverType succeeds.
        /// </summary>
        DriverTypeRow _driverTypeRow;
        /// <summary>
        /// Each of these tables caches one entity's rows for a single build. The Load methods fill
        /// them from SQL, and the Populate methods query them in memory with DataTable.Select.
        /// </summary>
        readonly DataTable _tableDevice = new DataTable();
        readonly DataTable _tableNodeType = new DataTable();
        readonly DataTable _tableNode = new DataTable();
        readonly DataTable _tableNodeParam = new DataTable();
        readonly DataTable _tableNodeData = new DataTable();
        readonly DataTable _tableNodeReference = new DataTable();
        readonly DataTable _tableNodeTypeParamDesc = new DataTable();
        readonly DataTable _tableNodeRelation = new DataTable();
        readonly DataTable _tableProfileAccess = new DataTable();

        /// <summary>
        /// Initialize a new instance of the <see cref="DriverSnapshotBuilder"/> class.
        /// </summary>
        /// <param name="connection">The SQL connection to read from.</param>
        /// <param name="tran">THe transaction to read under.</param>
        /// <param name="driverTypeId">The driver type id</param>
        internal DriverSnapshotBuilder(SqlConnection connection, SqlTransaction tran, Guid driverTypeId)
        {
            _tran = tran;
            _connection = connection;
            _driverTypeId = driverTypeId;
        }

        /// <summary>
        /// Build the snapshot
        /// </summary>
        /// <param name="snapshotName">The name of the snapshot.</param>
        /// <returns>The newly created snapshot.</returns>
        internal DriverSnapshot Build(string snapshotName)
        {
            // DataTable.Reset drops rows and columns alike, so a second Build on the same instance
            // neither appends to nor merges with the previous build's rows.
            Reset();

            // A missing or deleted device type ends the build with null before any other query
            // runs.
            if (LoadDriverType())
            {
                // The loads that follow depend only on the device type Pk, not on one another. All
                // of them must finish before PopulateSnapshot, which reads the tables but runs no
                // queries.
                LoadProfileAccess();

                LoadDevice();
                LoadNodeType();
                LoadNode();
                LoadNodeParam();
                LoadNodeData();
                LoadNodeReference();
                LoadNodeTypeParamDesc();
                LoadNodeRelation();

                var snapshot = PopulateSnapshot();
                snapshot.SnapshotName = snapshotName;
                return snapshot;
            }

            return null;
        }

        void Reset()
        {
            _tableDevice.Reset();
            _tableNodeType.Reset();
            _tableNode.Reset();
            _tableNodeParam.Reset();
            _tableNodeData.Reset();
            _tableNodeReference.Reset();
            _tableNodeTypeParamDesc.Reset();
            _tableNodeRelation.Reset();
            _tableProfileAccess.Reset();
            _driverTypeRow = null;
        }

        /// <summary>
        /// Only devices and profile access rows anchor the snapshot. Node types, params, data,
        /// relations and references reach it only through the loaded nodes that point to them, so
        /// cached rows that no such node links to are left out.
        /// </summary>
        DriverSnapshot PopulateSnapshot()
        {
            var drivers = new List<DriverRow>(_tableDevice.Rows.Count);
            foreach (DataRow row in _tableDevice.Rows)
            {
                drivers.Add(PopulateDriver(row));
            }

            var profileAccesses = new List<ProfileAccessRow>(_tableProfileAccess.Rows.Count);
            foreach (DataRow row in _tableProfileAccess.Rows)
            {
                profileAccesses.Add(PopulateProfileAccess(row));
            }

            return new DriverSnapshot {DriverType = _driverTypeRow, Drivers = drivers, ProfileAccess = profileAccesses};
        }

        bool LoadDriverType()
        {
            // Returns false when no non-deleted row matches the id; otherwise only the first row
            // is copied into _driverTypeRow.
            string cmd = $"SELECT * FROM DeviceType \r\n                        WHERE IsDeleted = 0 and DeviceTypeID = @DeviceTypeID";

            using (var adapter = new SqlDataAdapter(cmd, _connection))
            {
                var thisData = new DataTable();
                
                adapter.SelectCommand.Parameters.AddWithValue("@DeviceTypeID", _driverTypeId);
                adapter.SelectCommand.Transaction = _tran;
                adapter.Fill(thisData);

                if (thisData.Rows.Count == 0)
                {
                    return false;
                }

                // The column-name dictionary built here is repeated in every Populate method, so
                // the row classes receive raw column values, with DBNull.Value standing for SQL
                // nulls.
                var rowData = new Dictionary<string, object>();
                foreach (DataColumn col in thisData.Columns)
                {
                    rowData.Add(col.ColumnName, thisData.Rows[0][col]);
                }

                _driverTypeRow = new DriverTypeRow(rowData);
            }
            return true;
        }

        /// <summary>
        /// Loads profile access for all commands of the driver type <see cref="Model.Entities.ProfileAccess.NodeMethodViewId"/>
        /// </summary>
        void LoadProfileAccess()
        {
            // Node method rows are tied to a node type method by DetailID minus 10000, so a
            // DetailID of 10042 joins the NodeTypeMethod with pk 42. IsReservedCommand is 1 when
            // the method's own device type differs from this one, even though the node type
            // belongs to this one.
            string cmd = $@"SELECT
                           pa.*,
                           nt.NodeTypeID as NodeTypeId,
                           m.MethodID as CommandId,
                           case when m.DeviceType_fk <> @DeviceTypePk then 1 else 0 end as IsReservedCommand
                        FROM
                           ProfileAccess pa
                           join NodeTypeMethod ntm on (pa.DetailID - {10000}) = ntm.pk
                           join NodeType nt on ntm.NodeType_fk = nt.pk
                           join Method m on ntm.Method_fk = m.pk
                        WHERE
                           pa.ViewID = '{Model.Entities.ProfileAccess.NodeMethodViewId}'
                           and pa.IsDeleted = 0
                           and nt.DeviceType_fk = @DeviceTypePk";

            using (var adapter = new SqlDataAdapter(cmd, _connection))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@DeviceTypePk", _driverTypeRow.Pk);
                adapter.SelectCommand.Transaction = _tran;
                adapter.Fill(_tableProfileAccess);
            }
        }


        /// <summary>
        /// Loads devices (drivers) from the driver type <see cref="_tableDevice"/>
        /// </summary>
        void LoadDevice()
        {
            // The device rows loaded here decide which nodes enter the snapshot, since
            // PopulateDriver looks up nodes per device pk.
            string cmd = $"SELECT * FROM Device \r\n                        WHERE IsDeleted = 0 and DeviceType_fk = @DeviceTypePk";

            using (var adapter = new SqlDataAdapter(cmd, _connection))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@DeviceTypePk", _driverTypeRow.Pk);
                adapter.SelectCommand.Transaction = _tran;
                adapter.Fill(_tableDevice);
            }
        }

        /// <summary>
        /// Loads the node types of the driver type <see cref="_tableNodeType"/>
        /// </summary>
        void LoadNodeType()
        {
            string cmd =
                $"SELECT * FROM NodeType \r\n                        WHERE IsDeleted = 0 and DeviceType_fk = @DeviceTypePk";

            using (var adapter = new SqlDataAdapter(cmd, _connection))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@DeviceTypePk", _driverTypeRow.Pk);
                adapter.SelectCommand.Transaction = _tran;
                adapter.Fill(_tableNodeType);
            }
        }

        /// <summary>
        /// Loads all nodes which belong to the driver type <see cref="_tableNode"/>
        /// </summary>
        void LoadNode()
        {
            // Nodes of deleted devices are excluded as well as deleted nodes.
            string cmd =
                $"SELECT n.* FROM Node n\r\n                        INNER JOIN Device d on d.pk = n.Device_fk\r\n                        WHERE n.IsDeleted = 0 and d.IsDeleted = 0 and d.DeviceType_fk = @DeviceTypePk";

            using (var adapter = new SqlDataAdapter(cmd, _connection))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@DeviceTypePk", _driverTypeRow.Pk);
                adapter.SelectCommand.Transaction = _tran;
                adapter.Fill(_tableNode);
            }
        }

        /// <summary>
        /// Loads node params from a node which belong to the driver type. <see cref="_tableNodeParam"/>
        /// </summary>
        void LoadNodeParam()
        {
            // Only the param and device flags are tested here. PopulateNode reaches params only
            // through nodes present in _tableNode, so params of nodes that were not loaded never
            // enter the snapshot.
            string cmd =
                $"SELECT np.* FROM NodeParam np\r\n                        INNER JOIN Node n on n.pk = np.Node_fk\r\n                        INNER JOIN Device d on d.pk = n.Device_fk\r\n                        WHERE np.IsDeleted = 0 and d.IsDeleted = 0 and d.DeviceType_fk = @DeviceTypePk";

            using (var adapter = new SqlDataAdapter(cmd, _connection))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@DeviceTypePk", _driverTypeRow.Pk);
                adapter.SelectCommand.Transaction = _tran;
                adapter.Fill(_tableNodeParam);
            }
        }

        /// <summary>
        /// Loads node data of the nodes which belong to the driver type.
        /// </summary>
        void LoadNodeData()
        {
            // Same scoping as the params: only data of nodes present in _tableNode is reached
            // during population.
            string cmd =
                $"SELECT nd.* FROM NodeData nd\r\n                        INNER JOIN Node n on n.pk = nd.Node_fk\r\n                        INNER JOIN Device d on d.pk = n.Device_fk\r\n                        WHERE nd.IsDeleted = 0 and d.IsDeleted = 0 and d.DeviceType_fk = @DeviceTypePk";

            using (var adapter = new SqlDataAdapter(cmd, _connection))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@DeviceTypePk", _driverTypeRow.Pk);
                adapter.SelectCommand.Transaction = _tran;
                adapter.Fill(_tableNodeData);
            }
        }

        /// <summary>
        /// Loads the node references owned by nodes of the driver type.
        /// </summary>
        void LoadNodeReference()
        {
            // The WHERE test on odevice.DeviceType_fk keeps only references whose owner node
            // resolves to a device of this type; a reference with no owner fails that test.
            string cmd =
                $"SELECT nr.* FROM NodeReference nr\r\n                        LEFT OUTER JOIN Node onode on onode.pk = nr.OwnerNode_fk\r\n                        LEFT OUTER JOIN Device odevice on odevice.pk = onode.Device_fk\r\n                        WHERE nr.IsDeleted = 0 and odevice.DeviceType_fk = @DeviceTypePk";

            using (var adapter = new SqlDataAdapter(cmd, _connection))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@DeviceTypePk", _driverTypeRow.Pk);
                adapter.SelectCommand.Transaction = _tran;
                adapter.Fill(_tableNodeReference);
            }
        }

        /// <summary>
        /// Loads the parameter types for configuration.
        /// </summary>
        void LoadNodeTypeParamDesc()
        {
            // Descriptions are scoped by node type, so they include ones that no loaded param
            // uses; PopulateNodeParamRow picks them out by pk.
            string cmd =
                $"SELECT pd.* FROM NodeTypeParamDesc pd\r\n                        INNER JOIN NodeType nt on nt.pk = pd.NodeType_fk\r\n                        WHERE pd.IsDeleted = 0 and nt.DeviceType_fk = @DeviceTypePk";

            using (var adapter = new SqlDataAdapter(cmd, _connection))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@DeviceTypePk", _driverTypeRow.Pk);
                adapter.SelectCommand.Transaction = _tran;
                adapter.Fill(_tableNodeTypeParamDesc);
            }
        }

        /// <summary>
        /// Loads the node relations owned by nodes of the driver type.
        /// </summary>
        void LoadNodeRelation()
        {
            // Ownership is resolved through the owner node's node type, not through its device.
            string cmd =
                $"SELECT nr.* FROM NodeRelation nr\r\n                        INNER JOIN Node n on n.pk = nr.OwnerNode_fk\r\n                        INNER JOIN NodeType nt on nt.pk = n.NodeType_fk\r\n                        WHERE nr.IsDeleted = 0 and nt.DeviceType_fk = @DeviceTypePk";

            using (var adapter = new SqlDataAdapter(cmd, _connection))
            {
                adapter.SelectCommand.Parameters.AddWithValue("@DeviceTypePk", _driverTypeRow.Pk);
                adapter.SelectCommand.Transaction = _tran;
                adapter.Fill(_tableNodeRelation);
            }
        }

        /// <summary>
        /// Creates a driver row from the data row supplied.
        /// </summary>
        /// <param name="driverDataRow">The driver data row.</param>
        /// <returns>The driver row</returns>
        internal DriverRow PopulateDriver(DataRow driverDataRow)
        {
            var nodes = new List<NodeRow>(128);
            var rowData = new Dictionary<string, object>();
            
            foreach (DataColumn col in _tableDevice.Columns)
            {
                rowData.Add(col.ColumnName, driverDataRow[col]);
            }

            // The filter expression is built from the pk value, for example "Device_fk = 7", and
            // is evaluated over the whole cached node table once for each device.
            foreach (var row in _tableNode.Select("Device_fk = " + driverDataRow["pk"]))
            {
                nodes.Add(PopulateNode(row));
            }

            return new DriverRow(_driverTypeRow, nodes, rowData);
        }

        /// <summary>
        /// Creates a node row
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        /// <returns>The node</returns>
        internal NodeRow PopulateNode(DataRow dataRow)
        {
            var rowData = new Dictionary<string, object>();
            // PopulateNodeTypeRow takes rows[0], so a node whose NodeType_fk has no loaded,
            // non-deleted NodeType row raises IndexOutOfRangeException and aborts the build.
            var nodeType = PopulateNodeTypeRow(dataRow);
            var nodeParams = new List<NodeParamRow>(128);
            var nodeData = new List<NodeDataRow>();
            var nodeRelations = new List<NodeRelationRow>();
            var nodeReferences = new List<NodeReferenceRow>();

            foreach (DataColumn col in _tableNode.Columns)
            {
                rowData.Add(col.ColumnName, dataRow[col]);
            }

            // Each of the four child lookups filters its cached table by this node's pk: params
            // and data by Node_fk, relations and references by OwnerNode_fk.
            foreach (var row in _tableNodeParam.Select("Node_fk = " + dataRow["pk"]))
            {
                nodeParams.Add(PopulateNodeParamRow(row));
            }

            foreach (var row in _tableNodeData.Select("Node_fk = " + dataRow["pk"]))
            {
                nodeData.Add(PopulateNodeDataRow(row));
            }

            foreach (var row in _tableNodeRelation.Select("OwnerNode_fk = " + dataRow["pk"]))
            {
                nodeRelations.Add(PopulateNodeRelationRow(row));
            }

            foreach (var row in _tableNodeReference.Select("OwnerNode_fk = " + dataRow["pk"]))
            {
                nodeReferences.Add(PopulateNodeReferenceRow(row));
            }

            return new NodeRow(rowData, nodeType, nodeParams, nodeData, nodeRelations, nodeReferences);
        }

        internal NodeTypeRow PopulateNodeTypeRow(DataRow dataRow)
        {
            // A new NodeTypeRow is built for every node, so nodes of the same type get separate
            // rows holding equal values.
            var rows = _tableNodeType.Select("pk = " + dataRow["NodeType_fk"]);
            var nodeTypeRow = rows[0];
            var rowData = new Dictionary<string, object>();

            foreach (DataColumn col in _tableNodeType.Columns)
            {
                rowData.Add(col.ColumnName, nodeTypeRow[col]);
            }

            return new NodeTypeRow(rowData);
        }

        internal NodeParamRow PopulateNodeParamRow(DataRow dataRow)
        {
            // The param's description is found by NodeTypeParamDesc_fk in the cached description
            // table. If that description is deleted or belongs to another device type, Select
            // returns no rows and indexing [0] throws.
            var rowData = new Dictionary<string, object>();
            var typeData = new Dictionary<string, object>();

            foreach (DataColumn col in _tableNodeParam.Columns)
            {
                rowData.Add(col.ColumnName, dataRow[col]);
            }

            //get NodeParamType info
            var typeRow = _tableNodeTypeParamDesc.Select("pk = " + dataRow["NodeTypeParamDesc_fk"])[0];

            foreach (DataColumn col in _tableNodeTypeParamDesc.Columns)
            {
                typeData.Add(col.ColumnName, typeRow[col]);
            }

            return new NodeParamRow(rowData, new NodeTypeParamDescRow(typeData));
        }

        internal NodeDataRow PopulateNodeDataRow(DataRow dataRow)
        {
            var rowData = new Dictionary<string, object>();

            foreach (DataColumn col in _tableNodeData.Columns)
            {
                rowData.Add(col.ColumnName, dataRow[col]);
            }

            return new NodeDataRow(rowData);
        }

        internal NodeRelationRow PopulateNodeRelationRow(DataRow dataRow)
        {
            var rowData = new Dictionary<string, object>();

            foreach (DataColumn col in _tableNodeRelation.Columns)
            {
                rowData.Add(col.ColumnName, dataRow[col]);
            }

            return new NodeRelationRow(rowData);
        }

        internal NodeReferenceRow PopulateNodeReferenceRow(DataRow dataRow)
        {
            var rowData = new Dictionary<string, object>();

            foreach (DataColumn col in _tableNodeReference.Columns)
            {
                rowData.Add(col.ColumnName, dataRow[col]);
            }

            return new NodeReferenceRow(rowData);
        }

        /// <summary>
        /// Besides ProfileAccess's own columns, the dictionary holds the query's extra NodeTypeId,
        /// CommandId and IsReservedCommand columns.
        /// </summary>
        internal ProfileAccessRow PopulateProfileAccess(DataRow dataRow)
        {
            var rowData = new Dictionary<string, object>();

            foreach (DataColumn col in _tableProfileAccess.Columns)
            {
                rowData.Add(col.ColumnName, dataRow[col]);
            }

            return new ProfileAccessRow(rowData);
        }

    }
}
