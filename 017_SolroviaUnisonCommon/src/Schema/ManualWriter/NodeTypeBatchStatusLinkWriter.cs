/*
 * Wraps a status link writer so that several properties of one status class can be linked or
 * unlinked in a single chain. Include and Exclude forward to the host's Link and Unlink with
 * TStatus fixed, then return this writer, so the chain stays on the same status type. Every other
 * member forwards to the host unchanged and returns the host's result. That leaves the batch and
 * goes back to the general status, property, command or detail writers. The host reference is the
 * only state, and all link records live behind it.
 */
#region using

using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Schema.Decoration;
using System;
using System.Linq.Expressions;

#endregion

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    internal class NodeTypeBatchStatusLinkWriter<T, TStatus> : INodeTypeBatchStatusLinkWriter<T, TStatus>
    {
        #region Fields

        /// <summary>
        /// Receives every Link and Unlink call. This writer keeps no list of its own, so what gets
        /// recorded depends wholly on the host.
        /// </summary>
        private readonly INodeTypeStatusLinkWriter<T> _host;

        #endregion

        #region Constructors

        internal NodeTypeBatchStatusLinkWriter(INodeTypeStatusLinkWriter<T> host)
        {
            this._host = host;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Navigation properties hand the chain back to the host's sections, which ends the batch.
        /// </summary>
        public INodeTypeDetailSchemaWriter<T> Details => _host.Details;
        public INodeTypePropertyWriter<T> Properties => _host.Properties;
        public INodeTypeCommandsLinkWriter<T> Commands => _host.Commands;
        public INodeTypeStatusLinkWriter<T> Statuses => _host.Statuses;


        #endregion

        #region Methods

        #region Public Methods


        /// <summary>
        /// Plain Link calls accept any status class and return the host writer, not this batch
        /// writer, so any Include after them needs a fresh BatchLink.
        /// </summary>
        public INodeTypeStatusLinkWriter<T> Link<TNewStatus>(Expression<Func<TNewStatus, bool>> targetProperty) => _host.Link<TNewStatus>(targetProperty);
        public INodeTypeStatusLinkWriter<T> Link<TNewStatus>(Expression<Func<TNewStatus, int>> targetProperty) => _host.Link(targetProperty);
        public INodeTypeStatusLinkWriter<T> Link<TStatuses, TEnum>(Expression<Func<TStatuses, TEnum>> targetProperty) where TEnum : struct, IConvertible => _host.Link(targetProperty);


        /// <summary>
        /// Both start a batch for another status type through the host; this writer's TStatus does
        /// not carry over.
        /// </summary>
        public INodeTypeBatchStatusLinkWriter<T, TNewBatchStatus> BatchLink<TNewBatchStatus>() => _host.BatchLink<TNewBatchStatus>();
        public INodeTypeBatchStatusLinkWriter<T, TNewBatchStatus> BatchLinkAll<TNewBatchStatus>() => _host.BatchLinkAll<TNewBatchStatus>();


        /// <summary>
        /// Links one property of TStatus through the host and returns this writer, so Include(s
        /// =&gt; s.A).Include(s =&gt; s.B) records two links on the same status class.
        /// </summary>
        public INodeTypeBatchStatusLinkWriter<T, TStatus> Include(Expression<Func<TStatus, bool>> targetProperty)
        {
            _host.Link(targetProperty);
            return this;
        }

        public INodeTypeBatchStatusLinkWriter<T, TStatus> Include(Expression<Func<TStatus, int>> targetProperty)
        {
            _host.Link(targetProperty);
            return this;
        }

        public INodeTypeBatchStatusLinkWriter<T, TStatus> Include<TEnum>(Expression<Func<TStatus, TEnum>> targetProperty) where TEnum : struct, IConvertible
        {
            _host.Link(targetProperty);
            return this;
        }


        /// <summary>
        /// Typed to object so a property of any type can be named; the host's Unlink removes it.
        /// </summary>
        public INodeTypeBatchStatusLinkWriter<T, TStatus> Exclude(Expression<Func<TStatus, object>> targetProperty)
        {
            _host.Unlink(targetProperty);
            return this;
        }

        /// <summary>
        /// Alarm overloads match the plain Include ones but pass the GlobalAlarmType to the host's
        /// Link together with the property.
        /// </summary>
        public INodeTypeBatchStatusLinkWriter<T, TStatus> Include(Expression<Func<TStatus, bool>> targetProperty, GlobalAlarmType alarm)
        {
            _host.Link(targetProperty, alarm);
            return this;
        }

        public INodeTypeBatchStatusLinkWriter<T, TStatus> Include(Expression<Func<TStatus, int>> targetProperty, GlobalAlarmType alarm)
        {
            _host.Link(targetProperty, alarm);
            return this;
        }

        public INodeTypeBatchStatusLinkWriter<T, TStatus> Include<TEnum>(Expression<Func<TStatus, TEnum>> targetProperty, GlobalAlarmType alarm) where TEnum : struct, IConvertible
        {
            _host.Link(targetProperty, alarm);
            return this;
        }

        #region From StatusLink

        /// <summary>
        /// Alarm-carrying Link variants are forwarded as they are and return the host writer, like
        /// the plain Link overloads.
        /// </summary>
        public INodeTypeStatusLinkWriter<T> Link<TStatuses>(Expression<Func<TStatuses, bool>> targetProperty, GlobalAlarmType alarm) => _host.Link(targetProperty, alarm);
        public INodeTypeStatusLinkWriter<T> Link<TStatuses>(Expression<Func<TStatuses, int>> targetProperty, GlobalAlarmType alarm) => _host.Link(targetProperty, alarm);
        public INodeTypeStatusLinkWriter<T> Link<TStatuses, TEnum>(Expression<Func<TStatuses, TEnum>> targetProperty, GlobalAlarmType alarm) where TEnum : struct, IConvertible => _host.Link(targetProperty, alarm);

        #endregion

        /// <summary>
        /// Unlink for any status class; like Link, and unlike Exclude, it returns the host writer.
        /// </summary>
        public INodeTypeStatusLinkWriter<T> Unlink<TStatuses>(Expression<Func<TStatuses, object>> targetProperty) => _host.Unlink(targetProperty);

        #endregion

        #endregion
    }
}
