/*
 * Sets up status decorations for properties of T. StatusBagSelector resolves a status property
 * from a lambda, takes its decoration from the shared StatusRepository and wraps it in a
 * StatusSchemaWriter typed to the property's value type. That writer sets decoration details by
 * reflection, adds value labels and records alias targets in the repository. Its Status methods go
 * back through the selector, so one chain can move from property to property while all writers
 * share the same repository.
 */
#region using

using Solrovia.Unison.Common.Decorations;
using Solrovia.Unison.Common.Schema.Decoration;
using System;
using System.Linq.Expressions;
using System.Reflection;

#endregion

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    internal class StatusBagSelector<T> : IStatusBagSelector<T>
    {
        #region Fields

        private readonly StatusRepository _statusRepo;

        #endregion

        #region Constructors

        public StatusBagSelector(StatusRepository statusRepo)
        {
            _statusRepo = statusRepo;
        }

        #endregion

        #region Methods

        #region Public Methods

        public IStatusSchemaWriter<T, TEnum> Status<TEnum>(Expression<Func<T, TEnum>> prop) where TEnum : struct, IConvertible
        {
            var pInfo = prop.FindProperty();
            // The repository's decoration is cast to the StatusDecoration of the property's type;
            // if the repository holds a decoration of another generic type, the cast throws
            // InvalidCastException.
            var statusPropertyDecoration = _statusRepo.GetOrDefault(pInfo);

            return new StatusSchemaWriter<T, TEnum>(this, (StatusDecoration<TEnum>)statusPropertyDecoration.Decoration, pInfo, _statusRepo);
        }


        public IStatusSchemaWriter<T, int> Status(Expression<Func<T, int>> prop)
        {
            var pInfo = prop.FindProperty();
            var statusPropertyDecoration = _statusRepo.GetOrDefault(pInfo);

            return new StatusSchemaWriter<T, int>(this, (StatusDecoration<int>)statusPropertyDecoration.Decoration, pInfo, _statusRepo);
        }

        public IStatusSchemaWriter<T, bool> Status(Expression<Func<T, bool>> prop)
        {
            var pInfo = prop.FindProperty();
            var statusPropertyDecoration = _statusRepo.GetOrDefault(pInfo);

            return new StatusSchemaWriter<T, bool>(this, (StatusDecoration<bool>)statusPropertyDecoration.Decoration, pInfo, _statusRepo);
        }

        #endregion

        #endregion
    }


    internal class StatusSchemaWriter<T, TStatusType> : IStatusBagSelector<T>, IStatusSchemaWriter<T, TStatusType>, IStatusDetailSchemaWriter<T, TStatusType>, IStatusLabelSchemaWriter<T, TStatusType>
    {
        #region Fields

        /// <summary>
        /// The selector that created this writer; Status calls are sent back to it.
        /// </summary>
        private readonly IStatusBagSelector<T> _statusesConfigWriter;
        private readonly PropertyInfo _statusProperty;
        private readonly StatusDecoration<TStatusType> _decoration;
        private readonly StatusRepository _statusRepo;

        #endregion

        #region Constructors


        internal StatusSchemaWriter(IStatusBagSelector<T> statusesConfigWriter, StatusDecoration<TStatusType> decoration, PropertyInfo statusProperty, StatusRepository statusRepo)
        {
            _statusesConfigWriter = statusesConfigWriter;
            _decoration = decoration;
            _statusProperty = statusProperty;
            this._statusRepo = statusRepo;
        }

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Stores the alias on this status property's alias decoration and points its
        /// TargetProperty at a property of another class; the Invert flag is left as it was.
        /// </summary>
        public IStatusBagSelector<T> AliasFor<TAliasStatusClass>(Expression<Func<TAliasStatusClass, TStatusType>> aliasStatus)
        {
            var pInfo = aliasStatus.FindProperty();

            var aliasDecoration = _statusRepo.GetOrDefaultAlias(_statusProperty);
            aliasDecoration.Decoration.TargetProperty = pInfo;

            return this;
        }

        /// <summary>
        /// The bool form also sets Invert on the alias decoration, so it is the only call here that
        /// changes that flag.
        /// </summary>
        public IStatusBagSelector<T> AliasFor<TAliasStatusClass>(Expression<Func<TAliasStatusClass, bool>> aliasStatus, bool invert)
        {
            var pInfo = aliasStatus.FindProperty();

            var aliasDecoration = _statusRepo.GetOrDefaultAlias(_statusProperty);
            aliasDecoration.Decoration.TargetProperty = pInfo;
            aliasDecoration.Decoration.Invert = invert;

            return this;
        }


        /// <summary>
        /// Each Detail overload sets a member of this property's StatusDecoration by reflection;
        /// the member type in the lambda fixes which value type is accepted.
        /// </summary>
        public IStatusDetailSchemaWriter<T, TStatusType> Detail(Expression<Func<StatusDecoration<TStatusType>, bool>> prop, bool value)
        {
            SetupProperty(prop.FindProperty(), value);
            return this;
        }

        public IStatusDetailSchemaWriter<T, TStatusType> Detail(Expression<Func<StatusDecoration<TStatusType>, int>> prop, int value)
        {
            SetupProperty(prop.FindProperty(), value);
            return this;
        }

        public IStatusDetailSchemaWriter<T, TStatusType> Detail(Expression<Func<StatusDecoration<TStatusType>, string>> prop, string value)
        {
            SetupProperty(prop.FindProperty(), value);
            return this;
        }


        public IStatusDetailSchemaWriter<T, TStatusType> Detail(Expression<Func<StatusDecoration<TStatusType>, System.Drawing.Bitmap>> prop, System.Drawing.Bitmap value)
        {
            SetupProperty(prop.FindProperty(), value);
            return this;
        }

        public IStatusDetailSchemaWriter<T, TStatusType> Detail(Expression<Func<StatusDecoration<TStatusType>, NodeStatusVisibility>> prop, NodeStatusVisibility value)
        {
            SetupProperty(prop.FindProperty(), value);
            return this;
        }

        public IStatusLabelSchemaWriter<T, TStatusType> Label(TStatusType value, string name)
        {
            // Label without an icon; passes null for it.
            return Label(value, name, null);
        }

        /// <summary>
        /// Labels are keyed by int: bool maps true to 1 and false to 0, and other types are unboxed
        /// to int, so an enum value Open = 3 gets key 3. TStatusType must be int, bool or an
        /// int-backed enum, or the unbox throws InvalidCastException.
        /// </summary>
        public IStatusLabelSchemaWriter<T, TStatusType> Label(TStatusType value, string name, System.Drawing.Bitmap icon)
        {
          
            var result = 0;
            if (typeof(TStatusType) == typeof(bool))
            {
                result = (bool)(object)value == true ? 1 : 0;
            }
            else
            {
                result = (int)(object) value;
            }
            _decoration.SetLabel(result, name, icon);
            return this;
        }
        #endregion

        #region Properties


        /// <summary>
        /// Moving to another status property goes through the original selector, which creates a
        /// fresh writer with its own decoration.
        /// </summary>
        public IStatusSchemaWriter<T, TEnum> Status<TEnum>(Expression<Func<T, TEnum>> status) where TEnum : struct, IConvertible => _statusesConfigWriter.Status(status);
        public IStatusSchemaWriter<T, int> Status(Expression<Func<T, int>> status) => _statusesConfigWriter.Status(status);
        public IStatusSchemaWriter<T, bool> Status(Expression<Func<T, bool>> status) => _statusesConfigWriter.Status(status);
        /// <summary>
        /// Details and Labels return this same writer under a narrower interface.
        /// </summary>
        public IStatusDetailSchemaWriter<T, TStatusType> Details => this;
        public IStatusLabelSchemaWriter<T, TStatusType> Labels => this;

        #endregion

        #endregion

        private void SetupProperty(PropertyInfo pInfo, object value)
        {
            pInfo.SetValue(_decoration, value);
        }


    }
}
