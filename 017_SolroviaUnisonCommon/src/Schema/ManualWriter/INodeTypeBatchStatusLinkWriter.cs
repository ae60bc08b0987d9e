/*
 * Declares a fluent writer fixed to one status type, TStatuses, for picking several of its members
 * in one chain. Each method returns the same writer. Because it extends
 * INodeTypeStatusLinkWriter<T>, the chain can go back to single links or move to another schema
 * section.
 */
using System;
using System.Linq.Expressions;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface INodeTypeBatchStatusLinkWriter<T, TStatuses> : INodeTypeStatusLinkWriter<T>
    {
        INodeTypeBatchStatusLinkWriter<T, TStatuses> Include(Expression<Func<TStatuses, bool>> targetProperty);

        INodeTypeBatchStatusLinkWriter<T, TStatuses> Include(Expression<Func<TStatuses, int>> targetProperty);

        INodeTypeBatchStatusLinkWriter<T, TStatuses> Include<TEnum>(Expression<Func<TStatuses, TEnum>> targetProperty) 
            where TEnum : struct, IConvertible;

        INodeTypeBatchStatusLinkWriter<T, TStatuses> Include(Expression<Func<TStatuses, bool>> targetProperty, GlobalAlarmType alarm);

        INodeTypeBatchStatusLinkWriter<T, TStatuses> Include(Expression<Func<TStatuses, int>> targetProperty, GlobalAlarmType alarm);

        INodeTypeBatchStatusLinkWriter<T, TStatuses> Include<TEnum>(Expression<Func<TStatuses, TEnum>> targetProperty, GlobalAlarmType alarm)
            where TEnum : struct, IConvertible;

        /// <summary>
        /// The selector returns object, so a member of any type can be named, with value-type
        /// members boxed inside the lambda.
        /// </summary>
        INodeTypeBatchStatusLinkWriter<T, TStatuses> Exclude(Expression<Func<TStatuses, object>> targetProperty);
    }
}
