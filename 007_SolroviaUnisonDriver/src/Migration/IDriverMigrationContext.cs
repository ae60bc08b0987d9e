using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Node.Modifier;

namespace Solrovia.Unison.Driver.Migration
{
    /// <summary>
    /// Services available to a migration handler while it runs.
    /// </summary>
    public interface IDriverMigrationContext
    {
        /// <summary>
        /// The DriverRow of either the default driver instance that the driver row is running under
        /// </summary>
        DriverRow Snapshot { get; }

        /// <summary>
        /// Schema of the driver being migrated.
        /// </summary>
        DriverSchema Schema { get; }

        /// <summary>
        /// Node graph view used to find the nodes to migrate.
        /// </summary>
        INodeSnapshot Nodes { get; }
        /// <summary>
        /// Factories used to change nodes and their node data.
        /// </summary>
        INodeModifierFactory NodeModifier { get; }
        /// <summary>
        /// Node data written here goes through the node data provider.
        /// </summary>
        INodeDataProviderFactory NodeDataProvider { get; }

        /// <summary>
        /// ID Resolver designed for resolving changed schedule identifiers
        /// </summary>
        IIdResolver ScheduleIdResolver { get; }

        /// <summary>
        /// Log channel for migration messages.
        /// </summary>
        Common.Logger.ILogChannel MigrationLog { get; }

        /// <summary>
        /// Change the node type of the devices of a device type between releases
        /// </summary>        
        bool ChangeDeviceNodeTypeID(int deviceTypePk, int oldNodeTypeID, int newNodeTypeID);

        /// <summary>
        /// Move a node property to NodeData for every migration
        /// </summary>
        /// <param name="nodePk">node PK</param>
        /// <param name="propertyName">Property name</param>
        /// <param name="nodeDataName">NodeData key name</param>
        /// <returns></returns>
        bool MoveNodePropertyToNodeData(int nodePk, string propertyName, string nodeDataName);

        /// <summary>
        /// Move a node property to NodeData for every migration
        /// </summary>
        /// <param name="nodePk">node PK</param>
        /// <param name="propertyName">Property name</param>
        /// <param name="nodeDataName">NodeData key as enumeration type</param>
        /// <returns></returns>
        bool MoveNodePropertyToNodeData(int nodePk, string propertyName, System.Enum nodeDataName);

        /// <summary>
        /// Move a node property to NodeData for every migration
        /// </summary>
        /// <param name="nodePk">node PK</param>
        /// <param name="propertyDescId">Property ID</param>
        /// <param name="nodeDataName">NodeData key as enumeration type</param>
        /// <returns></returns>
        bool MoveNodePropertyToNodeData(int nodePk, int propertyDescId, System.Enum nodeDataName);

        /// <summary>
        /// Executes a SQL command once per migration.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        int ExecuteSqlCommand(string sql, params object[] parameters);
    }
}
