/*
 * Interval bookkeeping shared by the thread timers. A caller polls CheckTimer, which runs the
 * subclass handler once the interval has passed since the last run, restarts the count and reports
 * whether the handler ran.
 */
#region

using System;

#endregion

namespace WELNETEC.Threading
{
    internal abstract class ThreadTimerBase
    {
        private int IntervalMS { get; set; }

        /// <summary>
        /// Starts at the zero-tick default, so the first CheckTimer call always fires.
        /// </summary>
        private DateTime LastExecutedAt { get; set; }

        internal ThreadTimerBase(int intervalMS)
        {
            IntervalMS = intervalMS;
        }

        internal bool CheckTimer()
        {
            bool handled = false;

            TimeSpan age = DateTime.UtcNow - LastExecutedAt;
            // A negative age, such as after the clock moves back, also fires. Because the
            // comparison is strict, an age exactly equal to the interval waits for the next check.
            if (age.TotalMilliseconds > IntervalMS || age.TotalMilliseconds < 0)
            {
                try
                {
                    InvokeHandler();

                    handled = true;
                }
                finally
                {
                    // The timer is reset even when the handler throws, so a failing handler is
                    // retried only after a full interval while its exception still propagates.
                    Reset();
                }
            }

            return handled;
        }

        internal void Reset()
        {
            LastExecutedAt = DateTime.UtcNow;
        }

        internal void SetInterval(int intervalMS)
        {
            IntervalMS = intervalMS;
        }

        protected abstract void InvokeHandler();
    }
}
