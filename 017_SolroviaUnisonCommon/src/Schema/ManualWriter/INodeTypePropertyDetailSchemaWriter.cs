/*
 * Declares the fluent section for one node type property, reached through Property on
 * INodeTypePropertyWriter<T>. Detail overloads set members of IUnisonPropertyDecoration with a
 * value matching the selected member's type, and an object overload covers other member types.
 * Relation overloads name a member of a target type the property refers to, optionally with a
 * parent level and a RelationGlobalType; the schedule and card profile forms cover the other kinds
 * of target. Because it extends INodeTypePropertyWriter<T>, a chain can move straight on to the
 * next Property.
 */
using System;
using System.Linq.Expressions;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface INodeTypePropertyDetailSchemaWriter<T> : INodeTypePropertyWriter<T>
    {
        INodeTypePropertyDetailSchemaWriter<T> Detail(     
            Expression<Func<IUnisonPropertyDecoration, string>> prop,
            string value);

        INodeTypePropertyDetailSchemaWriter<T> Detail(
            Expression<Func<IUnisonPropertyDecoration, int>> prop,
            int value);

        INodeTypePropertyDetailSchemaWriter<T> Detail(
            Expression<Func<IUnisonPropertyDecoration, PropertySerializer>> prop,
            PropertySerializer value);

        INodeTypePropertyDetailSchemaWriter<T> Detail(
            Expression<Func<IUnisonPropertyDecoration, PropertyDeserializer>> prop,
            PropertyDeserializer value);

        /// <summary>
        /// C# overload resolution picks this form only when no typed overload fits better, so a
        /// string or int member with a matching value still binds to its typed Detail.
        /// </summary>
        INodeTypePropertyDetailSchemaWriter<T> Detail(
            Expression<Func<IUnisonPropertyDecoration, object>> prop,
            object value);

        INodeTypePropertyDetailSchemaWriter<T> Relation<TTarget>(
            Expression<Func<TTarget, object>> targetProperty);

        INodeTypePropertyDetailSchemaWriter<T> Relation<TTarget>(
            Expression<Func<TTarget, object>> targetProperty,
            RelationGlobalType relationType);

        INodeTypePropertyDetailSchemaWriter<T> Relation<TTarget>(
            Expression<Func<TTarget, object>> targetProperty, int parentLevel);

        INodeTypePropertyDetailSchemaWriter<T> Relation<TTarget>(
            Expression<Func<TTarget, object>> targetProperty,
            int parentLevel, RelationGlobalType relationType);

        INodeTypePropertyDetailSchemaWriter<T> ScheduleRelation<TTarget>();

        INodeTypePropertyDetailSchemaWriter<T> ScheduleRelation(string scheduleTypeName);

        INodeTypePropertyDetailSchemaWriter<T> CardProfileRelation();
    }
}
