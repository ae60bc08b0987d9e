namespace Solrovia.Unison.Common.Schema
{
    using System;
    using Solrovia.Unison.Abstractions.Enums;

    /// <summary>
    /// Interface NodeRelationDecoration
    /// </summary>
    public interface INodeRelationDecoration : IPropertyDecoration
    {
        /// <summary>
        /// Gets the target node type.
        /// </summary>
        /// <value>The target node type.</value>
        Type TargetType { get; }
        /// <summary>
        /// Name of the property on TargetType that this relation refers to.
        /// </summary>
        string TargetPropertyName { get; }
        /// <summary>
        /// Settable, so the relation kind and parent level may be changed after creation.
        /// </summary>
        RelationGlobalType RelationType { get; set; }
        /// <summary>
        /// Number of parent levels the relation spans.
        /// </summary>
        int ParentLevel { get; set; }
    }
}
