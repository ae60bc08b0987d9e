/*
 * Untyped detail setters: each Set picks an int, UnisonNodeInstanceFlags or string member of
 * IEditableUnisonNodeDetail through an expression and returns the same interface for chaining;
 * INodeModifier.Details hands out this type.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.SqlClient;
using System.Linq.Expressions;
using Solrovia.Unison.Data.Context;
using Solrovia.Unison.Driver.Node.Modifier;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Node.Modifier
{
    public interface INodeDetailModifier : INodeModifier
    {
        INodeDetailModifier Set(Expression<Func<IEditableUnisonNodeDetail, int>> prop, Int32 value);
        INodeDetailModifier Set(Expression<Func<IEditableUnisonNodeDetail, UnisonNodeInstanceFlags>> prop, UnisonNodeInstanceFlags value);
        INodeDetailModifier Set(Expression<Func<IEditableUnisonNodeDetail, string>> prop, String value);
    }
}
