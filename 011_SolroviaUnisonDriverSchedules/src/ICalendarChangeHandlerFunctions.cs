/*
 * Defines calendar synchronization in two forms: a settable delegate property, or a method on a
 * handler for node type TNode.
 */
using Solrovia.Unison.Driver;
using System;

namespace Solrovia.Unison.Driver.Schedules
{
    public interface ICalendarChangeHandlerFunctions
    {
        Func<INodeContext, Calendar, bool> Synchronize { get; set; }
    }

    public interface ICalendarChangeHandler<TNode> : IHandler<TNode>
    {
        bool Synchronize(INodeContext nc, Calendar calendar);
    }
}
