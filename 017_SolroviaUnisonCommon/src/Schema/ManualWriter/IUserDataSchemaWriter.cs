/*
 * Declares the fluent writer for one user data field of T, typed by the decoration that
 * IUserDataSelector<T> chose for that field. Detail overloads set decoration members of type
 * string, bool, int, int?, ForceUpdateSettings or UserDataFieldType, and each returns the writer.
 * It extends the selector, so the next Field can follow in the same chain.
 */
using System;
using System.Linq.Expressions;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface IUserDataSchemaWriter<T, TUserDataDecoration> : IUserDataSelector<T>
        where TUserDataDecoration : IUserDataFieldDecoration
    {
        IUserDataSchemaWriter<T, TUserDataDecoration> Detail(
            Expression<Func<TUserDataDecoration, string>> prop,
            string value);

        IUserDataSchemaWriter<T, TUserDataDecoration> Detail(
            Expression<Func<TUserDataDecoration, bool>> prop,
            bool value);

        IUserDataSchemaWriter<T, TUserDataDecoration> Detail(
            Expression<Func<TUserDataDecoration, int>> prop,
            int value);

        /// <summary>
        /// The selector targets an int? member but the value parameter is a plain int, so this
        /// overload cannot set that member to null.
        /// </summary>
        IUserDataSchemaWriter<T, TUserDataDecoration> Detail(
            Expression<Func<TUserDataDecoration, int?>> prop,
            int value);

        IUserDataSchemaWriter<T, TUserDataDecoration> Detail(
            Expression<Func<TUserDataDecoration, ForceUpdateSettings>> prop,
            ForceUpdateSettings value);

        IUserDataSchemaWriter<T, TUserDataDecoration> Detail(
            Expression<Func<TUserDataDecoration, UserDataFieldType>> prop,
            UserDataFieldType value);
    }
}
