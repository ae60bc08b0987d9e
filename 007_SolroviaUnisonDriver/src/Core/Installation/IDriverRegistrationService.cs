using System.Drawing;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Schema;

namespace Solrovia.Unison.Driver.Core.Installation
{
    /// <summary>
    /// Driver registration to store the registration in the database.
    /// </summary>
    internal interface IDriverRegistrationService
    {
        /// <summary>
        /// Register the icon for the node type.
        /// </summary>
        /// <param name="iconId">Icon key</param>
        /// <param name="icon">node type icon used for display in the designer</param>
        void RegisterIcon(int iconId, Bitmap icon);

        /// <summary>
        /// Register the node type property in the database with default values.
        /// </summary>
        /// <param name="nodeTypeId">Node type id which is made available by the driver implementation.</param>
        /// <param name="nodeTypeName">A description of the node type.</param>
        /// <param name="flags">Additional details about the node - such as whether you are allowed to add/remove these from the designer</param>
        /// <param name="propertyPageUrl">User property page which is displayed in the designer if specified </param>
        /// <param name="iconId">Icon Id that represents the node type in the desinger</param>
        /// <param name="designerGroup">Default designer group that the node should be placed into</param>
        /// <param name="category">Indicates the category of the node in the designer</param>
        void RegisterNodeType(int nodeTypeId, string nodeTypeName, NodeTypeFlags flags, string propertyPageUrl, int iconId, NodeTypeCategory category, string designerGroup);

        /// <summary>
        /// Register the node parameters in the database with the supplied parameters.
        /// </summary>
        /// <param name="nodeTypeId">Node type id</param>
        /// <param name="paramId">Parameter Id</param>
        /// <param name="paramName">Parameter Name (must be unique for the node type specified)</param>
        /// <param name="serialisedDefaultValue">default serialised value for this parameter</param>
        /// <param name="isPlaceholder">indicates that the parameter may only be synchronized, and that the
        /// Configuration object will contain a null value for the property with this Name
        /// </param>
        /// <param name="dataType">declared data type of the parameter</param>
        void RegisterNodeParam(int nodeTypeId, int paramId, string paramName, string serialisedDefaultValue,
            bool isPlaceholder = false,
            ParamDescType? dataType = null
            );

        /// <summary>
        /// Registers an event with the unison framework
        /// </summary>
        /// <param name="eventId">Event identifier</param>
        /// <param name="eventName">Name - Short description of the event</param>
        /// <param name="flags">Status options</param>
        /// <param name="designerGroup">Default designer group that the event would be placed in</param>
        /// <param name="defaultValue">Default value for the event when created (hook up) </param>
        /// <param name="iconId">Icon Id that represents the event in the desinger</param>
        /// <param name="visibilityPriority">Order of significance in the UI - higher numbers displayed first</param>
        /// <param name="eventGlobalType">EventGlobalType(0 - global, 1 - device, 2 -global and device) </param>
        void RegisterEvent(int eventId, string eventName, EventFlags flags, string designerGroup, int defaultValue, int iconId,
            int visibilityPriority, int eventGlobalType);

        /// <summary>
        /// Register the event value of a managed node.
        /// </summary>
        /// <param name="eventId">Event Id</param>
        /// <param name="eventValue">Sepcific value of the event</param>
        /// <param name="label">End user readable label</param>
        /// <param name="iconId">Icon to represent events with this value with in the designer</param>
        void RegisterEventValue(int eventId,  int eventValue, string label, int iconId);

        /// <summary>
        /// Register the managed node's command to perform specified operations.
        /// </summary>
        /// <param name="commandId">Command Id</param>
        /// <param name="commandName">Name of the command (this is just a short friendly text description of the command) - bear in mind this may
        /// be similar but distinct commands from other drivers.    For example the command to 'OpenDoor' may have differnet implementations from
        /// one driver to another
        /// </param>
        /// <param name="flags">Status options used for configuration of the command</param>
        /// <param name="designerGroup">Default designer group that the command would be placed in</param>
        /// <param name="propertyPageUrl">Property page Url</param>
        /// <param name="iconId">Icon representing the command</param>
        /// <param name="queueId">Command queue UUID</param>
        void RegisterCommand(int commandId, string commandName, MethodFlags flags, string designerGroup, string propertyPageUrl, int iconId, int? queueId);

        /// <summary>
        /// Register the parameters of commands.
        /// </summary>
        /// <param name="commandId">Command Id</param>
        /// <param name="paramId">Parameter Id</param>
        /// <param name="paramName">Paramter Name (must be unique for the specified command</param>
        /// <param name="serialisedDefaultValue">A default value to apply to the parameter if one isn't specified</param>
        void RegisterCommandParam(int commandId, int paramId, string paramName, string serialisedDefaultValue);

        /// <summary>
        /// designerGroup is passed by ref, so the registration may replace the caller's value;
        /// minValue and maxValue may be null when no bound applies.
        /// </summary>
        void RegisterCustomerUserDataField(int userDataFieldId, string fieldName,
            UserDataFieldType fieldType, bool isUnique, bool isRequired, bool isHidden, string mask,
            string possibleValues, string defaultValue, int? minValue, int? maxValue, ref string designerGroup,
            string description, ForceUpdateSettings forceUpdateSettings);

        /// <summary>
        /// Allows nodes of the child type to be placed under nodes of the parent type in the
        /// designer.
        /// </summary>
        void MapNodeTypeToParent(int parentNodeTypeId, int childNodeTypeId);
        /// <summary>
        /// A null alarm means the event raises no global alarm; log controls whether occurrences
        /// are logged.
        /// </summary>
        void MapEventToNodeType(int nodeTypeId, int eventId, GlobalAlarmType? alarm, bool log);
        /// <summary>
        /// Same as MapEventToNodeType, but for an event registered as global.
        /// </summary>
        void MapGlobalEventToNodeType(int nodeTypeId, int eventId, GlobalAlarmType? alarm, bool log);
        /// <summary>
        /// Makes the command available on nodes of the type without any condition.
        /// </summary>
        void MapCommandToNodeType(int nodeTypeId, int commandId);
        /// <summary>
        /// The command is available only while the status statusId compares to value by comparator;
        /// statusIsGlobal selects a global status.
        /// </summary>
        void MapCommandToNodeType(int nodeTypeId, int commandId, int statusId, bool statusIsGlobal, TermComparator comparator, int value);

        /// <summary>
        /// Global-command counterpart of MapCommandToNodeType.
        /// </summary>
        void MapGlobalCommandToNodeType(int nodeTypeId, int commandId);
        /// <summary>
        /// Conditional form of the global mapping, using the same status test as the node-type
        /// version.
        /// </summary>
        void MapGlobalCommandToNodeType(int nodeTypeId, int commandId, int statusId, bool statusIsGlobal, TermComparator comparator, int value);
    }
}
