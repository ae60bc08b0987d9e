/*
 * Holds delegate or reflected-method commands in a BlockingCollection and runs them on whichever
 * thread calls CheckQueue. Producers enqueue through AddCommand, while a consumer calls CheckQueue
 * repeatedly to drain queued commands within a time budget. CloseQueue ends intake, and Dispose
 * releases the collection.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;

namespace WELNETEC.Threading
{
    public class ThreadQueue: IDisposable
    {
        #region Properties...
        public bool Disposed { get; private set; }

        private Stopwatch CommandLoopStopWatch { get; set; } = new Stopwatch();

        public ThreadQueue(int maxQueuedCommands = 0)
        {
            // Zero gives an unbounded queue; any other value is a bounded capacity, so Add blocks
            // while that many commands are waiting.
            this.Queue = maxQueuedCommands == 0 ? new BlockingCollection<ThreadQueueCommand>() : new BlockingCollection<ThreadQueueCommand>(maxQueuedCommands);
        }

        public int CommandCount 
        { 
            get 
            {
                int count;
                lock (Queue)
                {
                    count = Queue.Count;
                }
                return count;
            } 
        }
        #endregion Properties...

        #region ThreadQueue variables...
        private BlockingCollection<ThreadQueueCommand> Queue { get; set; }
        #endregion ThreadQueue variables...
        #region ThreadQueue events...
        public delegate void QueueCommand();
        #endregion ThreadQueue events...
        #region ThreadQueue methods...
        public void AddCommand(Delegate commandDelegate, params object[] args)
        {
            if (!Disposed && !Queue.IsAddingCompleted) // Don't accept any more commands...
            {
                this.Queue.Add(new ThreadQueueCommand(commandDelegate, args));
            }
        }

        public void AddCommand(object owner, MethodInfo methodInfo, params object[] args)
        {
            if (!Queue.IsAddingCompleted) // Don't accept any more commands...
            {
                this.Queue.Add(new ThreadQueueCommand(owner, methodInfo, args));
            }
        }

        public void CheckQueue(int commandTimeoutMilliSeconds = 100, int maxCommandLoopMilliSeconds = 5000)
        {
            // The stopwatch measures one call, so each CheckQueue call gets its own full time
            // budget.
            this.CommandLoopStopWatch.Restart();
            do 
            {
                ThreadQueueCommand threadQueueCommand;
                if (!Queue.TryTake(out threadQueueCommand, commandTimeoutMilliSeconds))
                {
                    break;
                }
                // Only the first take waits for a command; later takes return at once, so the loop
                // drains only commands already queued instead of idling for more.
                commandTimeoutMilliSeconds = 0;
                if (Queue.IsAddingCompleted)
                {
                    break;
                }

                threadQueueCommand.InvokeCommand();
            }
            while (this.CommandLoopStopWatch.ElapsedMilliseconds <= maxCommandLoopMilliSeconds);
            this.CommandLoopStopWatch.Stop();
        }

        public void CloseQueue()
        {
            // Afterwards AddCommand ignores new commands, and CheckQueue stops after its next
            // take.
            Queue.CompleteAdding();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.Disposed)
            {
                // The collection is disposed only on the Dispose() path, not when disposing is
                // false.
                if (disposing)
                    Queue.Dispose();
                this.Disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion ThreadQueue methods...
    }
}
