/*
 * Writer for one selected status. It extends IStatusBagSelector<T>, so the next status can be
 * selected directly. AliasFor names a member of another status class whose type matches
 * TStatusType, or a bool member with an invert flag, and returns to the selector.
 */
using System;
using System.Linq.Expressions;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface IStatusSchemaWriter<T, TStatusType> : IStatusBagSelector<T>
    {
        IStatusDetailSchemaWriter<T, TStatusType> Details { get; }

        IStatusLabelSchemaWriter<T, TStatusType> Labels { get; }

        IStatusBagSelector<T> AliasFor<TAliasStatusClass>(
            Expression<Func<TAliasStatusClass, TStatusType>> aliasStatus);

        IStatusBagSelector<T> AliasFor<TAliasStatusClass>(
            Expression<Func<TAliasStatusClass, bool>> aliasStatus,
            bool invert);
    }
}
