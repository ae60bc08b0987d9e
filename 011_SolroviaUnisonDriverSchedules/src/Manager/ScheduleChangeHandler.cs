using System;
using System.Collections.Generic;

using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
// ReSharper disable UnusedTypeParameter
namespace Solrovia.Unison.Driver.Schedules.Manager
{
    /// <summary>
    /// All behaviour comes from UpdateHandler; TNode only keeps handlers for different node types
    /// apart in the container.
    /// </summary>
    internal class ScheduleChangeHandler<TNode> : UpdateHandler<Schedule>, IScheduleChangeHandler<TNode>
    {
        public ScheduleChangeHandler(IUpdateHandlerFunctions<Schedule> holder) : base(holder)
        {
        }
    }

    internal class ScheduleChangeHandlerFunctions : IScheduleChangeHandlerFunctions, IUpdateHandlerFunctions<Schedule>
    {
        /// <summary>
        /// Sets the function to invoke when <see cref="IScheduleChangeHandler.Synchronize"/> is invoked.
        /// </summary>
        public Func<INodeContext, IEnumerable<Schedule>, bool> Synchronize { get; set; }

        /// <summary>
        /// Sets the function to invoke when <see cref="IScheduleChangeHandler.Update"/> is invoked.
        /// </summary>
        public Func<INodeContext, ScheduleChangeSet, bool> Update { get; set; }

        /// <summary>
        /// Adapts the typed Update to the base signature by wrapping the base change set in a
        /// ScheduleChangeSet with the same changes and version. Returns null when Update is unset.
        /// </summary>
        Func<INodeContext, ChangeSet<Schedule>, bool> IUpdateHandlerFunctions<Schedule>.Update
        {
            get { return Update == null ? null : new Func<INodeContext, ChangeSet<Schedule>, bool>((nc, cs) => Update(nc, new ScheduleChangeSet(cs.GetChangesAs<ScheduleChange>(), cs.Version))); }
            // Set the typed Update property instead.
            set { throw new NotSupportedException(); }
        }
    }
}
