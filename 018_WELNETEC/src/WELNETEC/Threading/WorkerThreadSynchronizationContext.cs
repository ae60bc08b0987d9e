/*
 * Routes asynchronous posts to the owning WorkerThread by adding the callback and its state to
 * that thread's command queue.
 */
using System.Threading;

namespace WELNETEC.Threading
{
    internal class WorkerThreadSynchronizationContext : SynchronizationContext
    {
        public WorkerThreadSynchronizationContext(WorkerThread ownerThread)
        {
            Owner = ownerThread;
        }

        private WorkerThread Owner { get; set; }

        public override void Post(SendOrPostCallback commandDelegate, object state)
        {
            Owner.GetThreadQueue().AddCommand(commandDelegate, state);
        }
    }
}
