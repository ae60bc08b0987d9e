/*
 * A ThreadTimerBase whose tick starts an asynchronous handler with the cancellation token given at
 * construction. Ticks are skipped while an earlier run is unfinished.
 */
#region

using System;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace WELNETEC.Threading
{
    internal sealed class ThreadTimerAsync : ThreadTimerBase
    {
        internal Func<CancellationToken, Task> Handler { get; }

        private CancellationToken CancellationToken { get; }

        private bool InProgress { get; set; }

        internal ThreadTimerAsync(Func<CancellationToken, Task> handler, int intervalMilliseconds, CancellationToken cancellationToken) : base(intervalMilliseconds)
        {
            Handler = handler;
            CancellationToken = cancellationToken;
        }

        protected override void InvokeHandler()
        {
            InvokeHandlerAsync();
        }

        /// <summary>
        /// Declared async void, so CheckTimer returns once the handler first awaits, and exceptions
        /// from the handler do not reach CheckTimer.
        /// </summary>
        private async void InvokeHandlerAsync()
        {
            if (InProgress)
            {
                return;
            }
            InProgress = true;

            try
            {
                await Handler(CancellationToken);
            }
            finally
            {
                // Restarts the interval from completion. With a 1000 ms interval and a 3000 ms
                // run, the next run becomes eligible 1000 ms after this one ends.
                Reset();
                InProgress = false;
            }
        }
    }
}
