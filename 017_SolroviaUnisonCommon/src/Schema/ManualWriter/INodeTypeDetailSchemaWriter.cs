/*
 * Declares the fluent section that sets values on a node type's INodeTypeDecoration. Each Detail
 * overload pairs a selector for one decoration member with a value of that member's type, so a
 * mismatch fails at compile time. Each overload returns the writer for chaining, and the inherited
 * INodeTypeSchemaWriter<T> members switch to the property, command or status sections.
 */
using System;
using System.Drawing;
using System.Linq.Expressions;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface INodeTypeDetailSchemaWriter<T> : INodeTypeSchemaWriter<T>
    {
        INodeTypeDetailSchemaWriter<T> Detail(
            Expression<Func<INodeTypeDecoration, int>> prop, 
            int value);

        INodeTypeDetailSchemaWriter<T> Detail(
            Expression<Func<INodeTypeDecoration, string>> prop,
            string value);

        INodeTypeDetailSchemaWriter<T> Detail(
            Expression<Func<INodeTypeDecoration, bool>> prop,
            bool value);

        INodeTypeDetailSchemaWriter<T> Detail(
            Expression<Func<INodeTypeDecoration, NodeTypeCategory>> prop,
            NodeTypeCategory value);

        INodeTypeDetailSchemaWriter<T> Detail(
            Expression<Func<INodeTypeDecoration, NodeTypeFlags>> prop,
            NodeTypeFlags value);

        INodeTypeDetailSchemaWriter<T> Detail(
            Expression<Func<INodeTypeDecoration, Type>> prop,
            Type value);

        INodeTypeDetailSchemaWriter<T> Detail(
            Expression<Func<INodeTypeDecoration, Bitmap>> prop,
            Bitmap value);
    }
}
