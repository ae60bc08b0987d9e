/*
 * Declares the fluent section that links status members to node type T. Link overloads name one
 * member of a status type, typed bool, int or an IConvertible value type, optionally with a
 * GlobalAlarmType, and Unlink takes an object-typed selector. BatchLink and BatchLinkAll switch to
 * an INodeTypeBatchStatusLinkWriter fixed to one status type, whose Include and Exclude then pick
 * members. That writer extends this one, so the chain can return here.
 */
using System;
using System.Linq.Expressions;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface INodeTypeStatusLinkWriter<T> : INodeTypeSchemaWriter<T>
    {
        INodeTypeStatusLinkWriter<T> Link<TStatuses>(
            Expression<Func<TStatuses, bool>> targetProperty);

        INodeTypeStatusLinkWriter<T> Link<TStatuses>(
            Expression<Func<TStatuses, int>> targetProperty);    

        INodeTypeStatusLinkWriter<T> Link<TStatuses, TEnum>(
            Expression<Func<TStatuses, TEnum>> targetProperty)
            where TEnum : struct, IConvertible;

        INodeTypeStatusLinkWriter<T> Link<TStatuses>(
            Expression<Func<TStatuses, bool>> targetProperty, GlobalAlarmType alarm);

        INodeTypeStatusLinkWriter<T> Link<TStatuses>(
            Expression<Func<TStatuses, int>> targetProperty, GlobalAlarmType alarm);

        INodeTypeStatusLinkWriter<T> Link<TStatuses, TEnum>(
            Expression<Func<TStatuses, TEnum>> targetProperty, GlobalAlarmType alarm)
            where TEnum : struct, IConvertible;

        INodeTypeStatusLinkWriter<T> Unlink<TStatuses>(
            Expression<Func<TStatuses, object>> targetProperty);

        INodeTypeBatchStatusLinkWriter<T, TStatus> BatchLink<TStatus>();

        INodeTypeBatchStatusLinkWriter<T, TStatus> BatchLinkAll<TStatus>();
    }
}
