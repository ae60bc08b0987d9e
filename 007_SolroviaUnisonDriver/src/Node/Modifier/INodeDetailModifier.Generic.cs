/*
 * Generic counterpart of INodeDetailModifier: each Set picks an int, UnisonNodeInstanceFlags or
 * string member of IEditableUnisonNodeDetail by expression and returns INodeDetailModifier<T>, so
 * detail edits chain while T is kept.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.SqlClient;
using System.Linq.Expressions;
using Solrovia.Unison.Data.Context;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Node.Modifier
{
    public interface INodeDetailModifier <T> : INodeModifier<T>
    {
        INodeDetailModifier <T> Set(Expression<Func<IEditableUnisonNodeDetail, int>> prop, Int32 value);

        INodeDetailModifier <T> Set(
            Expression<Func<IEditableUnisonNodeDetail, UnisonNodeInstanceFlags>> prop,
            UnisonNodeInstanceFlags value);

        INodeDetailModifier <T> Set(Expression<Func<IEditableUnisonNodeDetail, string>> prop, String value);
    }
}
