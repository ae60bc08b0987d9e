/*
 * Plain data for a relation from a node property: target type, target property name, whether many
 * items relate, a parent level and a relation type.
 */
using System;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    class NodeRelationDecoration : INodeRelationDecoration
    {
        public Type TargetType { get; set; }

        public string TargetPropertyName { get; set; }

        public bool IsAManyRelationship { get; set; }

        public int ParentLevel { get; set; }

        public RelationGlobalType RelationType { get; set; }
    }
}
