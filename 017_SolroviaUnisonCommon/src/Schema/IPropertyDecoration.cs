namespace Solrovia.Unison.Common.Schema
{
    using System;
    using System.Reflection;
    using Solrovia.Unison.Abstractions.Enums;

    /// <summary>
    /// Converts a property value to its string form.
    /// </summary>
    public delegate string PropertySerializer(object property);

    /// <summary>
    /// Inverse of PropertySerializer; the pair should round trip so a value read back equals the
    /// one written.
    /// </summary>
    public delegate object PropertyDeserializer(string serialiseProperty);

    /// <summary>
    /// Gets UIM meta data properties
    /// </summary>
    public interface IUnisonPropertyDecoration
    {
        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <value>The property.</value>
        PropertyInfo Property { get; }

        /// <summary>
        /// Sets the Id of the Property
        /// </summary>
        /// <value>The property identifier.</value>
        int PropertyId { get; set; }

        /// <summary>
        /// Sets the name
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        /// <value>The default value.</value>
        object DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        ParamDescType? DataType { get; set; }

        /// <summary>
        /// Sets the type of the property.
        /// </summary>
        /// <param name="associatedProperty">The associated property.</param>
        void SetPropertyType(PropertyInfo associatedProperty);


        /// <summary>
        /// Sets the Serialization delegate for this property
        /// This is used by the Dispatcher for encoding the
        /// Object returned in the Driver's API Serialize function.
        /// </summary>
        /// <value>The serialize.</value>
        PropertySerializer Serialize { get; set; }

        /// <summary>
        /// Sets the de-serialize.
        /// </summary>
        /// <value>The de serialize.</value>
        PropertyDeserializer Deserialize { get; set; }
    }

    /// <summary>
    /// This properties' value Relates to another NodeType
    /// Possible Examples:
    /// Partition.ControllerNodeId, Door.ControllerNodeId, InputPoint.ControllerNodeId
    /// </summary>
    public interface IPropertyDecoration
    {
        /// <summary>
        /// Gets a value indicating whether this instance is a many relationship.
        /// <example>
        /// Partition.ControllerNodeId, Door.ControllerNodeId, InputPoint.ControllerNodeId
        /// </example>
        /// </summary>
        /// <value><c>true</c>if this instance is a many relationship; otherwise, <c>false</c>if not<c>true</c>.</value>
        bool IsAManyRelationship { get; }
    }
}
