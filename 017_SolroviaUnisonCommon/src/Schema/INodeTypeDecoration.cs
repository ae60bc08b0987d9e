namespace Solrovia.Unison.Common.Schema
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Solrovia.Unison.Abstractions.Enums;

    /// <summary>
    /// Defines a NodeType in UIM
    /// </summary>
    public interface INodeTypeDecoration
    {
        /// <summary>
        /// The driver specific NodeTypeId
        /// </summary>
        /// <value>The node type identifier.</value>
        int NodeTypeId { get; set; }

        /// <summary>
        /// The NodeType name, as it appears in the dynamic tree in Neuorn
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is root.
        /// </summary>
        /// <value><c>true</c> if this instance is root; otherwise, <c>false</c>.</value>
        bool IsRoot { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is folder.
        /// </summary>
        /// <value><c>true</c> if this instance is folder; otherwise, <c>false</c>.</value>
        bool IsFolder { get; set; }

        /// <summary>
        /// Gets or sets the type of the node.
        /// </summary>
        /// <value>The type of the node.</value>
        NodeTypeCategory Category { get; set; }

        /// <summary>
        /// The Flags control the node behaviour for:
        /// Driver Side tracked, assumed Disarmed when Driver Offline
        /// Per node driven search enabled
        /// If not set, disarmed and all search possibilities except via command are unavailable when driver offline.
        /// </summary>
        /// <value>The flags.</value>
        NodeTypeFlags Flags { get; set; }

        /// <summary>
        /// Flag for enabling the Node Type to response to the Driver Level DisarmAll Command
        /// This command will disarm all nodes with this flag set.
        /// This is a driver level command and needs to be inherited from DriverNodeType.
        /// </summary>
        /// <value><c>true</c> if [enable disarm all]; otherwise, <c>false</c>.</value>
        bool EnableDisarmAll { get; set; }

        /// <summary>
        /// True when this Node Type produces data
        /// Relates to UIM NodeTypes.Flags &amp; HasInputData
        /// </summary>
        /// <value><c>true</c> if this instance is input; otherwise, <c>false</c>.</value>
        bool IsInput { get; set; }

        /// <summary>
        /// True when this Node Type can accept commands
        /// Relates to UIM NodeTypes.Flags &amp; InputCommand
        /// </summary>
        /// <value><c>true</c> if this instance is output; otherwise, <c>false</c>.</value>
        bool IsOutput { get; set; }

        /// <summary>
        /// Type from which this NodeType can be manually created
        /// No NodeType is created for the driver, rather its Description defines the
        /// Node Type that can be created for it, losely decoupling the Driver &amp; Content Services
        /// Also defines additional context menu that can be added to the parent ManualCreateFrom NodeType
        /// </summary>
        /// <value>The type of the manual create from.</value>
        Type ManualCreateFrom { get; set; }

        /// <summary>
        /// Types from which this NodeType can be manually created
        /// No NodeType is created for the driver, rather its Description defines the
        /// Node Type that can be created for it, losely decoupling the Driver &amp; Content Services
        /// Also defines additional context menu that can be added to the parent ManualCreateFrom NodeType
        /// </summary>
        /// <value>The type of the manual create from.</value>
        List<Type> ManualCreateFromTypes { get; set; }

        /// <summary>
        /// PropertyPage Url
        /// <remarks>Handled in Neuron, see Neuron project for exact details.</remarks>
        /// </summary>
        /// <value>The p page URL.</value>
        string PPageUrl { get; set; }

        /// <summary>
        /// DesignerGroup
        /// <remarks>Allows a driver to group related Node Types together in the schema designer.</remarks>
        /// </summary>
        /// <value>The designer group.</value>
        string DesignerGroup { get; set; }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>The icon.</value>
        Bitmap Icon { get; set; }

        /// <summary>
        /// Indicates that the node type can be bulk updated from the Drivers UpdateMgr.
        /// </summary>
        bool IsBulkUpdatable { get; set; }
    }
}
