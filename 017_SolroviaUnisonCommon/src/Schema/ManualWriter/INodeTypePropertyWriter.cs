/*
 * Declares the properties section: Property selects a member of T and returns its detail writer,
 * from which further properties can be selected.
 */
using System;
using System.Linq.Expressions;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface INodeTypePropertyWriter<T> : INodeTypeSchemaWriter<T>
    {
        INodeTypePropertyDetailSchemaWriter<T> Property(
            Expression<Func<T, object>> property);
    }
}
