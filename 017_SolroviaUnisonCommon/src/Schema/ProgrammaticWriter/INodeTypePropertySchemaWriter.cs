using System;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Schema.Decoration;

namespace Solrovia.Unison.Common.Schema.ProgrammaticWriter
{
    /// <summary>
    ///     Interface allowing the details of a node type property to be declared with attributes.
    /// </summary>
    public interface INodeTypePropertySchemaWriter
    {
        /// <summary>
        ///     A writer for accessing the <see cref="PropertyInfo"/> of the property the schema entry is representing
        /// </summary>
        PropertyInfo Property { get; }

        /// <summary>
        ///     A writer for accessing the decoration for the property
        /// </summary>
        IUnisonPropertyDecoration Details { get; }

        /// <summary>
        ///     Sets the decoration for the relationship between a node and another node.
        /// </summary>
        /// <param name="targetType">The type of the node the property relates to</param>
        /// <param name="targetProperty">The property on the target node type that is being referenced</param>
        /// <param name="parentLevel">The number of nodes to traverse up to get to the target node type (for example,
        /// this would be 1 to get an exit's area</param>
        /// <returns>A <see cref="INodeRelationDecoration"/> that can be used to add further details to the
        /// relationship</returns>
        INodeRelationDecoration SetRelation(Type targetType,
            PropertyInfo targetProperty, int parentLevel);

        /// <summary>
        ///     Sets the decoration for the relationship between a node and a schedule type (by type reference)
        /// </summary>
        /// <param name="targetType">The type of schedule that the node is connected to through this property</param>
        /// <returns>A <see cref="IScheduleRelationDecoration"/> that can be used to add further details to the
        /// relationship</returns>
        IScheduleRelationDecoration SetScheduleRelation(Type targetType);

        /// <summary>
        ///     Sets the decoration for the relationship between a node and a schedule type (by name)
        /// </summary>
        /// <param name="scheduleTypeName">The name of the type of schedule that the node is connected to through this
        /// property</param>
        /// <returns>A <see cref="IScheduleRelationDecoration"/> that can be used to add further details to the
        /// relationship</returns>
        IScheduleRelationDecoration SetScheduleRelation(string scheduleTypeName);

        /// <summary>
        ///     Sets the decoration for the relationship between a node and a card profile
        /// </summary>
        /// <returns>A <see cref="ICardProfileRelationDecoration"/> that can be used to add further details to the
        /// relationship</returns>
        ICardProfileRelationDecoration SetCardProfileRelation();
    }
}
