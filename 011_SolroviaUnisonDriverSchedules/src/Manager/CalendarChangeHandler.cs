/*
 * Lets a driver register a calendar handler as delegates instead of a class: the handler holds a
 * function set and forwards Synchronize to it.
 */
using System;

using Solrovia.Unison.Driver.Core;
// ReSharper disable UnusedTypeParameter
namespace Solrovia.Unison.Driver.Schedules.Manager
{
    internal class CalendarChangeHandler<TNode> : ICalendarChangeHandler<TNode>
    {
        private ICalendarChangeHandlerFunctions _holder;

        internal CalendarChangeHandler(ICalendarChangeHandlerFunctions holder)
        {
            _holder = holder;
        }

        public bool Synchronize(INodeContext nc, Calendar calendar)
        {
            // With no holder or no Synchronize delegate set, the call throws NotSupportedException
            // instead of returning true or false.
            if (_holder?.Synchronize != null)
            {
                return _holder.Synchronize(nc, calendar);
            }

            throw new NotSupportedException();
        }
    }

    internal class CalendarChangeHandlerFunctions : ICalendarChangeHandlerFunctions
    {
        /// <summary>
        /// Gets or sets the function to call when <see cref="ICalendarChangeHandler{TNode}.Synchronize"/> is invoked.
        /// </summary>
        public Func<INodeContext, Calendar, bool> Synchronize { get; set; }
    }
}
