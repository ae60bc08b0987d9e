/*
 * Declares the fluent section that sets members of StatusDecoration<TStatusType> for the current
 * status, with one Detail overload per member type: bool, int, string, Bitmap or
 * NodeStatusVisibility. TStatusType carries through from the member selected in
 * IStatusBagSelector<T>, so the decoration is typed to match it.
 */
using System;
using System.Drawing;
using System.Linq.Expressions;
using Solrovia.Unison.Common.Schema.Decoration;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface IStatusDetailSchemaWriter<T, TStatusType> : IStatusSchemaWriter<T, TStatusType>
    {
        IStatusDetailSchemaWriter<T, TStatusType> Detail(
            Expression<Func<StatusDecoration<TStatusType>, bool>> prop,
            bool value);

        IStatusDetailSchemaWriter<T, TStatusType> Detail(
            Expression<Func<StatusDecoration<TStatusType>, int>> prop,
            int value);

        IStatusDetailSchemaWriter<T, TStatusType> Detail(
            Expression<Func<StatusDecoration<TStatusType>, string>> prop,
            string value);

        IStatusDetailSchemaWriter<T, TStatusType> Detail(
            Expression<Func<StatusDecoration<TStatusType>, Bitmap>> prop,
            Bitmap value);

        IStatusDetailSchemaWriter<T, TStatusType> Detail(
            Expression<Func<StatusDecoration<TStatusType>, NodeStatusVisibility>> prop,
            NodeStatusVisibility value);
    }
}
