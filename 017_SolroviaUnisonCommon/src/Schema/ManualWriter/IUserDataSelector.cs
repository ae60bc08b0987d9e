/*
 * Selects a member of T as a user data field and picks the decoration type from the member's type.
 * String, bool, ForceUpdateSettings and UserDataFieldType each get their own decoration, int and
 * int? share the int decoration, and any other IConvertible value type falls to the generic enum
 * form.
 */
using System;
using System.Linq.Expressions;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Schema.Decoration;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface IUserDataSelector<T>
    {
        IUserDataSchemaWriter<T, StringUserDataFieldDecoration> Field(
            Expression<Func<T, string>> field);

        IUserDataSchemaWriter<T, BooleanUserDataFieldDecoration> Field(
            Expression<Func<T, bool>> field);

        IUserDataSchemaWriter<T, IntUserDataFieldDecoration> Field(
            Expression<Func<T, int>> field);

        IUserDataSchemaWriter<T, IntUserDataFieldDecoration> Field(
            Expression<Func<T, int?>> field);

        IUserDataSchemaWriter<T, ForceUpdateUserDataFieldDecoration> Field(
            Expression<Func<T, ForceUpdateSettings>> field);

        IUserDataSchemaWriter<T, EnumUserDataFieldDecoration> Field(
            Expression<Func<T, UserDataFieldType>> field);

        /// <summary>
        /// For a member whose type also matches a non-generic overload, such as int or
        /// UserDataFieldType, C# prefers the non-generic form over this generic one.
        /// </summary>
        IEnumUserDataSchemaWriter<T, EnumUserDataFieldDecoration<TEnum>, TEnum>
            Field<TEnum>(Expression<Func<T, TEnum>> field)
            where TEnum : struct, IConvertible;
    }
}
