using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Migration
{
    /// <summary>
    /// One database row of a driver snapshot: its column values by column name (case is ignored,
    /// as in a DataTable).
    /// </summary>
    public abstract class SnapshotRow
    {
        private readonly Dictionary<string, object> _values;

        internal SnapshotRow(IDictionary<string, object> values)
        {
            _values = new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The column value, DBNull.Value for a null column; throws for an unknown column.
        /// </summary>
        public object this[string columnName] => _values[columnName];

        public int Pk => (int) _values["pk"];

        internal IEnumerable<KeyValuePair<string, object>> Values => _values;
    }

    /// <summary>
    /// The DeviceType row of the driver.
    /// </summary>
    public class DriverTypeRow : SnapshotRow
    {
        internal DriverTypeRow(IDictionary<string, object> values) : base(values) { }
    }

    /// <summary>
    /// A Device row of the driver type, with its live nodes.
    /// </summary>
    public class DriverRow : SnapshotRow
    {
        internal DriverRow(DriverTypeRow driverTypeRow, List<NodeRow> nodeRows, IDictionary<string, object> values) : base(values)
        {
            DriverTypeRow = driverTypeRow;
            NodeRows = nodeRows;
        }

        public DriverTypeRow DriverTypeRow { get; }
        public IEnumerable<NodeRow> NodeRows { get; }
    }

    /// <summary>
    /// A Node row with its node type and its parameter, data, relation and reference rows.
    /// </summary>
    public class NodeRow : SnapshotRow
    {
        internal NodeRow(IDictionary<string, object> values, NodeTypeRow nodeType, List<NodeParamRow> nodeParams, List<NodeDataRow> nodeData,
                         List<NodeRelationRow> nodeRelations, List<NodeReferenceRow> nodeReferences) : base(values)
        {
            NodeType = nodeType;
            NodeParams = nodeParams;
            NodeData = nodeData;
            NodeRelations = nodeRelations;
            NodeReferences = nodeReferences;
        }

        public NodeTypeRow NodeType { get; }
        public IEnumerable<NodeParamRow> NodeParams { get; }
        public IEnumerable<NodeDataRow> NodeData { get; }
        public IEnumerable<NodeRelationRow> NodeRelations { get; }
        public IEnumerable<NodeReferenceRow> NodeReferences { get; }
    }

    public class NodeTypeRow : SnapshotRow
    {
        internal NodeTypeRow(IDictionary<string, object> values) : base(values) { }
    }

    /// <summary>
    /// A NodeParam row with the description (NodeTypeParamDesc row) of its parameter.
    /// </summary>
    public class NodeParamRow : SnapshotRow
    {
        internal NodeParamRow(IDictionary<string, object> values, NodeTypeParamDescRow paramDesc) : base(values)
        {
            ParamDesc = paramDesc;
        }

        public NodeTypeParamDescRow ParamDesc { get; }
    }

    public class NodeTypeParamDescRow : SnapshotRow
    {
        internal NodeTypeParamDescRow(IDictionary<string, object> values) : base(values) { }
    }

    public class NodeDataRow : SnapshotRow
    {
        internal NodeDataRow(IDictionary<string, object> values) : base(values) { }
    }

    public class NodeRelationRow : SnapshotRow
    {
        internal NodeRelationRow(IDictionary<string, object> values) : base(values) { }
    }

    public class NodeReferenceRow : SnapshotRow
    {
        internal NodeReferenceRow(IDictionary<string, object> values) : base(values) { }
    }

    /// <summary>
    /// A ProfileAccess row for a command of the driver type, with NodeTypeId, CommandId and
    /// IsReservedCommand added.
    /// </summary>
    public class ProfileAccessRow : SnapshotRow
    {
        internal ProfileAccessRow(IDictionary<string, object> values) : base(values) { }
    }
}
