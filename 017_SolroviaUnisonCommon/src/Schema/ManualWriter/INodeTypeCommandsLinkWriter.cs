/*
 * Declares the fluent section that links command types to node type T, optionally conditioned on a
 * status member compared by a TermComparator against an int.
 */
using System;
using System.Linq.Expressions;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface INodeTypeCommandsLinkWriter<T> : INodeTypeSchemaWriter<T>
    {
        INodeTypeCommandsLinkWriter<T> Link<TCommand>();

        INodeTypeCommandsLinkWriter<T> Link<TCommand, TStatuses>(Expression<Func<TStatuses, object>> targetStatus,
            TermComparator comparer, int comparedValue);
    }
}
