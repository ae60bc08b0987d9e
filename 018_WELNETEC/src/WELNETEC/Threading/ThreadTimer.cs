/*
 * A ThreadTimerBase whose tick calls a synchronous handler each time CheckTimer finds the interval
 * elapsed. A null handler is rejected at construction.
 */
#region

using System;

#endregion

namespace WELNETEC.Threading
{
    internal sealed class ThreadTimer : ThreadTimerBase
    {
        internal TimerTickHandler Handler { get; }

        internal ThreadTimer(TimerTickHandler tickHandler, int intervalMilliseconds) : base(intervalMilliseconds)
        {
            Handler = tickHandler ?? throw new ArgumentNullException(nameof(tickHandler));
        }

        protected override void InvokeHandler()
        {
            Handler();
        }
    }
}
