/*
 * Configures the decoration of one node type property in a fluent chain. Detail overloads resolve
 * the chosen decoration member from a lambda with FindProperty and write the value by reflection
 * into the repository's MainDecoration. The Relation, ScheduleRelation and CardProfileRelation
 * calls hand their data to the same repository instead. Every configuring call returns this
 * writer, so calls chain on one property, while Property and the section properties forward to the
 * host to move elsewhere.
 */
#region using

using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Schema.Decoration;

using System;
using System.Linq.Expressions;
using System.Reflection;

#endregion

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    internal class NodeTypePropertyDetailSchemaWriter<T> : INodeTypePropertyDetailSchemaWriter<T>
    {
        #region Fields

        /// <summary>
        /// Shared decoration store for the property being configured; every call here writes into
        /// it.
        /// </summary>
        private readonly NodeTypePropertyDecorationRepository _decorations;
        private readonly INodeTypePropertyWriter<T> _host;

        #endregion

        #region Constructors

        internal NodeTypePropertyDetailSchemaWriter(NodeTypePropertyDecorationRepository decorations, INodeTypePropertyWriter<T> host)
        {
            _decorations = decorations;
            _host = host;
        }

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// The Detail overloads differ only in the member type they allow, so a typed value is
        /// checked by the compiler before the reflective write.
        /// </summary>
        public INodeTypePropertyDetailSchemaWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, string>> prop, string value)
        {
            SetupMainDecorationProperty(prop.FindProperty(), value);
            return this;
        }


        public INodeTypePropertyDetailSchemaWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, int>> prop, int value)
        {
            SetupMainDecorationProperty(prop.FindProperty(), value);
            return this;
        }


        public INodeTypePropertyDetailSchemaWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, PropertySerializer>> prop, PropertySerializer value)
        {
            SetupMainDecorationProperty(prop.FindProperty(), value);
            return this;
        }


        public INodeTypePropertyDetailSchemaWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, PropertyDeserializer>> prop, PropertyDeserializer value)
        {
            SetupMainDecorationProperty(prop.FindProperty(), value);
            return this;
        }


        /// <summary>
        /// Catch-all overload: the value type is not checked at compile time, and
        /// PropertyInfo.SetValue throws ArgumentException if the value cannot be assigned to the
        /// chosen member.
        /// </summary>
        public INodeTypePropertyDetailSchemaWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, object>> prop, object value)
        {
            SetupMainDecorationProperty(prop.FindProperty(), value);
            return this;
        }


        /// <summary>
        /// Writes straight into MainDecoration, so a second Detail on the same member overwrites
        /// the first.
        /// </summary>
        private void SetupMainDecorationProperty(PropertyInfo pInfo, object value)
        {
            pInfo.SetValue(_decorations.MainDecoration, value);
        }



        /// <summary>
        /// Defaults to parent level 2 and RelationGlobalType.None.
        /// </summary>
        public INodeTypePropertyDetailSchemaWriter<T> Relation<TTarget>(Expression<Func<TTarget, object>> targetProperty)
        {
            return Relation(targetProperty, 2, RelationGlobalType.None);
        }


        public INodeTypePropertyDetailSchemaWriter<T> Relation<TTarget>(Expression<Func<TTarget, object>> targetProperty, RelationGlobalType relationType)
        {
            return Relation(targetProperty, 2, relationType);
        }


        public INodeTypePropertyDetailSchemaWriter<T> Relation<TTarget>(Expression<Func<TTarget, object>> targetProperty, int parentLevel)
        {
            return Relation<TTarget>(targetProperty, parentLevel, RelationGlobalType.None);
        }

        /// <summary>
        /// Parent levels of zero or less fall back to 2: Relation(x, 0) stores 2, while Relation(x,
        /// 3) stores 3.
        /// </summary>
        public INodeTypePropertyDetailSchemaWriter<T> Relation<TTarget>(Expression<Func<TTarget, object>> targetProperty, int parentLevel, RelationGlobalType relationType)
        {
            this._decorations.SetNodeRelationFor(typeof(TTarget), targetProperty.FindProperty(), parentLevel > 0 ? parentLevel : 2, relationType);
            return this;
        }


        /// <summary>
        /// Uses the target type's full name, which gives the same result as the string overload
        /// called with that name.
        /// </summary>
        public INodeTypePropertyDetailSchemaWriter<T> ScheduleRelation<TTarget>()
        {
            this._decorations.SetScheduleRelationFor(typeof(TTarget).FullName);
            return this;
        }


        public INodeTypePropertyDetailSchemaWriter<T> ScheduleRelation(string scheduleTypeName)
        {
            this._decorations.SetScheduleRelationFor(scheduleTypeName);
            return this;
        }

        public INodeTypePropertyDetailSchemaWriter<T> CardProfileRelation()
        {
            this._decorations.SetCardProfileRelation();
            return this;
        }

        #endregion

        #region Properties

        public INodeTypeDetailSchemaWriter<T> Details => _host.Details;
        public INodeTypePropertyWriter<T> Properties => _host.Properties;
        public INodeTypeCommandsLinkWriter<T> Commands => _host.Commands;
        public INodeTypeStatusLinkWriter<T> Statuses => _host.Statuses;


        /// <summary>
        /// Starts configuring another property through the host.
        /// </summary>
        public INodeTypePropertyDetailSchemaWriter<T> Property(Expression<Func<T, object>> property) => _host.Property(property);
        #endregion

        #endregion
    }
}
