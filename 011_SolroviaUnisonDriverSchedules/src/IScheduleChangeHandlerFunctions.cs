using System.Collections.Generic;
using System;

namespace Solrovia.Unison.Driver.Schedules
{
    public interface IScheduleChangeHandlerFunctions
    {
        /// <summary>
        /// Synchronize sends the full schedule set; Update sends only a change set.
        /// </summary>
        Func<INodeContext, IEnumerable<Schedule>, bool> Synchronize { get; set; }
        Func<INodeContext, ScheduleChangeSet, bool> Update { get; set; }
    }

    /// <summary>
    /// Receives the schedule changes for nodes of type TNode.
    /// </summary>
    public interface IScheduleChangeHandler<TNode> : IUpdateHandler<TNode, Schedule>
    {
    }
}
