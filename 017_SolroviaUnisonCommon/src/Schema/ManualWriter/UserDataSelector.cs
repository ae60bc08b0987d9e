/*
 * Starts the configuration of a user data field of T. Each Field overload gets the field's
 * decoration from the shared UserDataFieldRepository, passing the same true flag every time. It
 * then wraps the decoration in a writer whose decoration type follows the field's value type. The
 * selector passes itself as the writer's parent, so the writer's own Field calls come back here.
 */
#region using

using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Schema.Decoration;
using System;
using System.Linq.Expressions;

#endregion

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    internal class UserDataSelector<T> : IUserDataSelector<T>
    {
        #region Fields

        private readonly UserDataFieldRepository _fieldRepo;

        #endregion

        #region Constructors

        public UserDataSelector(UserDataFieldRepository fieldRepo)
        {
            _fieldRepo = fieldRepo;
        }

        #endregion

        #region Methods

        #region Public Methods

        public IUserDataSchemaWriter<T, StringUserDataFieldDecoration> Field(Expression<Func<T, string>> field)
        {
            var dec = _fieldRepo.GetUserDataDecoration(field, true);

            return new UserDataSchemaWriter<T, StringUserDataFieldDecoration>(this, dec);
        }


        public IUserDataSchemaWriter<T, BooleanUserDataFieldDecoration> Field(Expression<Func<T, bool>> field)
        {
            var dec = _fieldRepo.GetUserDataDecoration(field, true);

            return new UserDataSchemaWriter<T, BooleanUserDataFieldDecoration>(this, dec);
        }


        public IUserDataSchemaWriter<T, IntUserDataFieldDecoration> Field(Expression<Func<T, int>> field)
        {
            var dec = _fieldRepo.GetUserDataDecoration(field, true);
            return new UserDataSchemaWriter<T, IntUserDataFieldDecoration>(this, dec);
        }


        /// <summary>
        /// int and int? fields share IntUserDataFieldDecoration.
        /// </summary>
        public IUserDataSchemaWriter<T, IntUserDataFieldDecoration> Field(Expression<Func<T, int?>> field)
        {
            var dec = _fieldRepo.GetUserDataDecoration(field, true);
            return new UserDataSchemaWriter<T, IntUserDataFieldDecoration>(this, dec);
        }


        public IUserDataSchemaWriter<T, ForceUpdateUserDataFieldDecoration> Field(Expression<Func<T, ForceUpdateSettings>> field)
        {
            var dec = _fieldRepo.GetUserDataDecoration(field, true);
            return new UserDataSchemaWriter<T, ForceUpdateUserDataFieldDecoration>(this, dec);
        }


        /// <summary>
        /// Enum fields get the enum writer, which adds Label on top of the Detail calls.
        /// </summary>
        public IEnumUserDataSchemaWriter<T, EnumUserDataFieldDecoration<TEnum>, TEnum> Field<TEnum>(Expression<Func<T, TEnum>> field) where TEnum : struct, IConvertible
        {
            var dec = _fieldRepo.GetUserDataDecoration(field, true);
            return new EnumUserDataSchemaWriter<T, EnumUserDataFieldDecoration<TEnum>, TEnum>(this, dec);
        }

        /// <summary>
        /// Explicit implementation: it can be reached only through an IUserDataSelector&lt;T&gt;
        /// reference, as the writers' Parent is. It returns a plain writer over the non-generic
        /// EnumUserDataFieldDecoration, without Label.
        /// </summary>
        IUserDataSchemaWriter<T, EnumUserDataFieldDecoration> IUserDataSelector<T>.Field(Expression<Func<T, UserDataFieldType>> field)
        {
            var dec = _fieldRepo.GetUserDataDecoration(field, true);
            return new UserDataSchemaWriter<T, EnumUserDataFieldDecoration>(this, dec);
        }

        #endregion

        #endregion
    }
}
