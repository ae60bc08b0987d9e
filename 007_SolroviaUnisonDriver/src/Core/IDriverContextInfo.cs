namespace Solrovia.Unison.Driver.Core
{
    /// <summary>
    /// The driver context information exposed to the supervisor service
    /// </summary>
    interface IDriverContextInfo : ISupervisorContextInfo
    {
        /// <summary>
        /// The integration type.  This corresponds to unison.tbldrivertype>DriverTypePk.   
        /// It is neccessary for the supervisor to know if more than one driver with the same identity
        /// should run as seperate applications or as a composition of a single driver service
        /// </summary>
        int DriverTypePk { get; }
        /// <summary>
        /// The driver instance.  This corresponds to unison.tbldriver>DriverPk. 
        /// It is neccessary for the supervisor to know if more than one driver with the same identity
        /// should run as seperate applications or as a composition of a single driver service
        /// </summary>
        int DriverPk { get; }
        /// <summary>
        /// The root node from which management is being run from.   
        /// </summary>
        int RootNodePk { get; }
        /// <summary>
        /// Name of the root node
        /// </summary>
        string RootNodeName { get; }
        /// <summary>
        /// Nodetree path for the node.
        /// </summary>
        string RootTreePath { get; }

        /// <summary>
        /// A human readable string by which the driver can be identified
        /// </summary>
        string DebugName { get; }
    }
}
