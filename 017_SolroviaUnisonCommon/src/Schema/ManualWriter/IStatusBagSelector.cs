/*
 * Chooses which member of status bag T to describe and returns a status writer whose second type
 * argument matches the member's type: the enum, int or bool.
 */
using System;
using System.Linq.Expressions;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface IStatusBagSelector<T>
    {
        IStatusSchemaWriter<T, TEnum> Status<TEnum>(Expression<Func<T, TEnum>> status)
            where TEnum : struct, IConvertible;

        IStatusSchemaWriter<T, int> Status(Expression<Func<T, int>> status);

        IStatusSchemaWriter<T, bool> Status(Expression<Func<T, bool>> status);
    }
}
