/*
 * Configures one user data field decoration of T in a fluent chain. Each Detail overload picks a
 * decoration member through a lambda, resolves it with FindProperty and writes the value by
 * reflection into the shared decoration object. The Field members hand control back to the parent
 * selector, which creates a new writer for the next field. The enum subclass reuses this machinery
 * and adds labels for single enum values.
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
    
    internal class UserDataSchemaWriter<T, TUserDataDecoration> : IUserDataSchemaWriter<T, TUserDataDecoration> where TUserDataDecoration : IUserDataFieldDecoration
    {
        #region Fields

        /// <summary>
        /// Protected so the enum subclass can reach the decoration and the selector; both are set
        /// once in the constructor.
        /// </summary>
        protected readonly IUserDataSelector<T> Parent;
        protected readonly TUserDataDecoration Details;

        #endregion

        #region Constructors

        public UserDataSchemaWriter(IUserDataSelector<T> parent, TUserDataDecoration details)
        {
            Parent = parent;
            Details = details;
        }

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Returns this writer so that Detail calls chain on the same field.
        /// </summary>
        public IUserDataSchemaWriter<T, TUserDataDecoration> Detail(Expression<Func<TUserDataDecoration, string>> prop, string value)
        {
            SetupDetailsProperty(prop.FindProperty(), value);
            return this;
        }

        public IUserDataSchemaWriter<T, TUserDataDecoration> Detail(Expression<Func<TUserDataDecoration, bool>> prop, bool value)
        {
            SetupDetailsProperty(prop.FindProperty(), value);
            return this;
        }

        public IUserDataSchemaWriter<T, TUserDataDecoration> Detail(Expression<Func<TUserDataDecoration, int>> prop, int value)
        {
            SetupDetailsProperty(prop.FindProperty(), value);
            return this;
        }

        /// <summary>
        /// Every Detail overload ends here; PropertyInfo.SetValue throws ArgumentException if the
        /// value cannot be assigned to the chosen member.
        /// </summary>
        private void SetupDetailsProperty(PropertyInfo pInfo, object value)
        {
            pInfo.SetValue(Details, value);
        }

        /// <summary>
        /// Targets an int? member with a plain int, which reflection stores as a non-null value;
        /// this overload cannot set the member back to null.
        /// </summary>
        public IUserDataSchemaWriter<T, TUserDataDecoration> Detail(Expression<Func<TUserDataDecoration, int?>> prop, int value)
        {
            SetupDetailsProperty(prop.FindProperty(), value);
            return this;
        }

        public IUserDataSchemaWriter<T, TUserDataDecoration> Detail(Expression<Func<TUserDataDecoration, ForceUpdateSettings>> prop, ForceUpdateSettings value)
        {
            SetupDetailsProperty(prop.FindProperty(), value);
            return this;
        }

        public IUserDataSchemaWriter<T, TUserDataDecoration> Detail(Expression<Func<TUserDataDecoration, UserDataFieldType>> prop, UserDataFieldType value)
        {
            SetupDetailsProperty(prop.FindProperty(), value);
            return this;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Forwarded to the parent selector through its interface, so the UserDataFieldType
        /// overload reaches the selector's explicit implementation.
        /// </summary>
        public IUserDataSchemaWriter<T, StringUserDataFieldDecoration> Field(Expression<Func<T, string>> field) => Parent.Field(field);
        public IUserDataSchemaWriter<T, BooleanUserDataFieldDecoration> Field(Expression<Func<T, bool>> field) => Parent.Field(field);
        public IUserDataSchemaWriter<T, IntUserDataFieldDecoration> Field(Expression<Func<T, int>> field) => Parent.Field(field);
        public IUserDataSchemaWriter<T, IntUserDataFieldDecoration> Field(Expression<Func<T, int?>> field) => Parent.Field(field);
        public IUserDataSchemaWriter<T, ForceUpdateUserDataFieldDecoration> Field(Expression<Func<T, ForceUpdateSettings>> field) => Parent.Field(field);
        public IUserDataSchemaWriter<T, EnumUserDataFieldDecoration> Field(Expression<Func<T, UserDataFieldType>> field) => Parent.Field(field);
        public IEnumUserDataSchemaWriter<T, EnumUserDataFieldDecoration<TEnum>, TEnum> Field<TEnum>(Expression<Func<T, TEnum>> field) where TEnum : struct, IConvertible => Parent.Field(field);

        #endregion

        #endregion
    }

    
    /// <summary>
    /// Adds per-value labels to an EnumUserDataFieldDecoration; TUserDataDecoration must derive
    /// from it so that Details exposes SetLabel.
    /// </summary>
    internal class EnumUserDataSchemaWriter<T, TUserDataDecoration, TEnum> :
        UserDataSchemaWriter<T, TUserDataDecoration>,
        IEnumUserDataSchemaWriter<T, TUserDataDecoration, TEnum> 
        where TUserDataDecoration : EnumUserDataFieldDecoration<TEnum> 
        where TEnum : struct, IConvertible
    {
        #region Constructors

        public EnumUserDataSchemaWriter(IUserDataSelector<T> parent, TUserDataDecoration details) : base(parent, details)
        {
        }

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Passes the enum value and name straight to the decoration's SetLabel and returns this,
        /// so several labels can be chained.
        /// </summary>
        public IEnumUserDataSchemaWriter<T, TUserDataDecoration, TEnum> Label(TEnum value, string name)
        {
            Details.SetLabel(value, name);
            return this;
        }

        #endregion

        #endregion
    }
}
