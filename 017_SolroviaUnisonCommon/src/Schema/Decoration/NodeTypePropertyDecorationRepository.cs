/*
 * Per-property repository for node types that adds relation decorations beside the main property
 * decoration. Through these methods a property carries at most one of a node relation, a schedule
 * relation or a card profile relation. Each Set method removes the other two kinds before applying
 * its own through DecorateWith. The Is properties test which kind is present, and the matching
 * getters return it through GetOrDefault.
 */
using System;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Decorations;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class NodeTypePropertyDecorationRepository : PropertyDecorationRepository
    {
        public IUnisonPropertyDecoration MainDecoration { get { return DecorateWith<UnisonPropertyDecoration>(); } }

        public bool IsNodeRelation { get { return Has<NodeRelationDecoration>(); } }

        public bool IsScheduleRelation { get { return Has<ScheduleRelationDecoration>(); } }

        public bool IsCardProfileRelation { get { return Has<CardProfileRelationDecoration>(); } }

        public INodeRelationDecoration NodeRelation { get { return GetOrDefault<NodeRelationDecoration>(); } }

        public IScheduleRelationDecoration ScheduleRelation { get { return GetOrDefault<ScheduleRelationDecoration>(); } }

        public ICardProfileRelationDecoration CardProfileRelation { get { return GetOrDefault<CardProfileRelationDecoration>(); } }

        public NodeTypePropertyDecorationRepository(PropertyInfo propertyInfo) : base(propertyInfo)
        { }

        /// <summary>
        /// parentLevel and relationType are stored as given, with relationType defaulting to None;
        /// only the name of targetPropertyInfo is kept.
        /// </summary>
        public void SetNodeRelationFor(Type targetType, PropertyInfo targetPropertyInfo, int parentLevel, RelationGlobalType relationType = RelationGlobalType.None)
        {
            Remove<ScheduleRelationDecoration>();
            Remove<CardProfileRelationDecoration>();

            DecorateWith<NodeRelationDecoration>(r =>
                {
                    r.TargetPropertyName = targetPropertyInfo.Name;
                    r.ParentLevel = parentLevel;
                    // Whether the relation holds many items is taken from this repository's own
                    // property being a generic collection, not from the target.
                    r.IsAManyRelationship = CollectionPropertyHelper.IsGenericCollection(PropertyInfo);
                    r.TargetType = targetType;
                    r.RelationType = relationType;
                });
        }

        /// <summary>
        /// Schedule relations refer to the schedule type only by its name.
        /// </summary>
        public void SetScheduleRelationFor(string scheduleTypeName)
        {
            Remove<NodeRelationDecoration>();
            Remove<CardProfileRelationDecoration>();

            DecorateWith<ScheduleRelationDecoration>(s =>
                {
                    s.ScheduleTypeName = scheduleTypeName;
                });
        }

        /// <summary>
        /// Takes no arguments; the only data recorded is whether the property is a generic
        /// collection.
        /// </summary>
        public void SetCardProfileRelation()
        {
            Remove<NodeRelationDecoration>();
            Remove<ScheduleRelationDecoration>();
            
            DecorateWith<CardProfileRelationDecoration>(r =>
                {
                    r.IsAManyRelationship = CollectionPropertyHelper.IsGenericCollection(PropertyInfo);
                });
        }
    }
}
