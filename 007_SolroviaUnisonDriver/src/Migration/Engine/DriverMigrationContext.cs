using System;
using System.Linq;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Node.Modifier;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Migration.Engine
{
    /// <summary>
    /// Migration context of one driver. The data changing methods work on the driver's data
    /// context and save their changes at once.
    /// </summary>
    class DriverMigrationContext : IDriverMigrationContext
    {
        private readonly IUnisonDataContext _context;

        public DriverMigrationContext(IUnisonDataContext context)
        {
            _context = context;
        }

        public DriverRow Snapshot { get; set; }
        public DriverSchema Schema { get; set; }
        public INodeSnapshot Nodes { get; set; }
        public INodeModifierFactory NodeModifier { get; set; }
        public INodeDataProviderFactory NodeDataProvider { get; set; }
        public IIdResolver ScheduleIdResolver { get; set; }
        public ILogChannel MigrationLog { get; set; }

        /// <summary>
        /// Moves the live nodes of the old node type to the new one; false when either node type
        /// does not exist for the device type.
        /// </summary>
        public bool ChangeDeviceNodeTypeID(int deviceTypePk, int oldNodeTypeID, int newNodeTypeID)
        {
            var oldType = _context.NodeTypes.FirstOrDefault(nt => nt.DeviceTypeFk == deviceTypePk && nt.NodeTypeId == oldNodeTypeID && !nt.IsDeleted);
            var newType = _context.NodeTypes.FirstOrDefault(nt => nt.DeviceTypeFk == deviceTypePk && nt.NodeTypeId == newNodeTypeID && !nt.IsDeleted);
            if (oldType == null || newType == null) return false;

            foreach (var node in _context.Nodes.Where(n => n.NodeTypeFk == oldType.Pk && !n.IsDeleted).ToList())
            {
                node.NodeTypeFk = newType.Pk;
            }

            _context.SaveChanges();
            return true;
        }

        public bool MoveNodePropertyToNodeData(int nodePk, string propertyName, string nodeDataName)
        {
            return MoveNodeParamToNodeData(_context.NodeParams.FirstOrDefault(p => p.Node_fk == nodePk && !p.IsDeleted && p.NodeTypeParamDesc.Name == propertyName), nodeDataName);
        }

        public bool MoveNodePropertyToNodeData(int nodePk, string propertyName, Enum nodeDataName)
        {
            return MoveNodePropertyToNodeData(nodePk, propertyName, nodeDataName.ToString());
        }

        public bool MoveNodePropertyToNodeData(int nodePk, int propertyDescId, Enum nodeDataName)
        {
            return MoveNodeParamToNodeData(_context.NodeParams.FirstOrDefault(p => p.Node_fk == nodePk && !p.IsDeleted && p.NodeTypeParamDesc.DescID == propertyDescId), nodeDataName.ToString());
        }

        /// <summary>
        /// The parameter's value goes into the node's NodeData entry (created when missing) and the
        /// parameter is marked deleted; false when there is no such parameter.
        /// </summary>
        private bool MoveNodeParamToNodeData(NodeParam param, string nodeDataName)
        {
            if (param == null) return false;

            var data = _context.NodeDatas.FirstOrDefault(d => d.Node_fk == param.Node_fk && !d.IsDeleted && d.Name == nodeDataName);
            if (data == null)
            {
                data = new NodeData { Node_fk = param.Node_fk, Name = nodeDataName };
                _context.NodeDatas.Add(data);
            }

            data.Value = param.Value;
            param.IsDeleted = true;
            _context.SaveChanges();
            return true;
        }

        public int ExecuteSqlCommand(string sql, params object[] parameters)
        {
            return _context.ExecuteSqlCommand(sql, parameters);
        }
    }
}
