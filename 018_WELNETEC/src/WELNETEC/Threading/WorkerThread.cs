/*
 * Runs a dedicated thread that, until a quit signal is set, repeatedly checks its timers, calls
 * the overridable MainLoop and then waits on its command queue. Other threads reach it by queuing
 * commands. Shutdown queues Quit, which cancels the shared token and closes the queue; if the
 * thread has not ended by the timeout it is aborted. Child threads register with their parent and
 * follow the parent chain for culture, log level, file logging, logging category and scope. On
 * exit a thread unregisters from its parent, runs OnTerminateThread, exits its live children and
 * disposes itself.
 */
using Microsoft.Extensions.Logging;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace WELNETEC.Threading
{
    /// <summary>
    /// The constructor only creates the Thread object; a derived class must call StartThread before
    /// anything runs.
    /// </summary>
    public abstract class WorkerThread : MarshalByRefObject, IWorkerThread, ISupportsLocalThread, IDisposable
    {
        public virtual bool AutoDebug { get; set; } = true;
        /// <summary>
        /// Backs HasQuitSignal. Its token also goes to async timers and GetCancellationToken, so a
        /// quit and async cancellation are the same event.
        /// </summary>
        private CancellationTokenSource CancellationSource { get; } = new CancellationTokenSource();
        protected int CommandTimeoutMilliSeconds { get; set; } = 100;
        protected int MaxCommandLoopMilliSeconds { get; set; } = 5000;
        private ThreadQueue ThreadQueue { get; set; } = new ThreadQueue(0);
        /// <summary>
        /// Timers are polled once per loop iteration, so how often they tick depends on how long
        /// each iteration takes.
        /// </summary>
        private List<ThreadTimerBase> ThreadTimers { get; set; } = new List<ThreadTimerBase>();
        private List<WorkerThread> ChildThreads { get; set; } = new List<WorkerThread>();

        public WorkerThread(string threadName, WorkerThread parentThread = null)
        {
            // The proxy and synchronization context are created before the thread exists, so
            // GetThreadProxy and SyncContext are usable before StartThread.
            ThreadProxy = (WorkerThread)WELNETEC.Threading.ThreadProxy.NewInstance(this);
            SyncContext = new WorkerThreadSynchronizationContext(this);
            Thread = new Thread(ThreadMain);

            if (parentThread != null)
            {
                Thread.CurrentCulture = parentThread.Thread.CurrentCulture;
                Thread.CurrentUICulture = parentThread.Thread.CurrentUICulture;
                // Registration happens even if this thread is never started; the parent's teardown
                // skips children that are not alive.
                parentThread.RegisterChildThread(this);
                ParentThread = parentThread;
            }
            if (!string.IsNullOrEmpty(threadName))
            {
                Thread.Name = threadName;
            }
        }

        public bool ExitThread()
        {
            // The 20000 ms applies to each of the two phases, so this can block for up to 40 s.
            return ExitThread(20000);
        }

        public bool ExitThread(int millisecondsTimeout)
        {
            // Abort is only attempted when the graceful join times out; true means one of the
            // joins saw the thread end.
            return QuitAndWaitForThread(millisecondsTimeout) || KillAndWaitForThread(millisecondsTimeout);
        }

        public bool IsTerminated()
        {
            return !Thread.IsAlive;
        }

        private bool QuitAndWaitForThread(int millisecondsTimeout)
        {
            // Quit is queued rather than called directly so it runs on the worker thread; the loop
            // sees the signal once the queue wait returns.
            GetThreadQueue().AddCommand((ThreadQueue.QueueCommand)(() => Quit()));
            return Thread.Join(millisecondsTimeout);
        }

        private bool KillAndWaitForThread(int millisecondsTimeout)
        {
            Thread.Abort();
            return Thread.Join(millisecondsTimeout);
        }

        public virtual void DebugLog(string message, DebugLevel debugLevel = DebugLevel.Info, params object[] args)
        {
            if (AutoDebug == false)
            {
                return;
            }

            // AutoDebug off, or either level None, silences every message before any level
            // comparison.
            if (debugLevel == DebugLevel.None || LogLevel == LogLevel.None)
            {
                return;
            }

            // Log the message only if the debug log level is equal or higher than the log level
            if ((int)debugLevel.ToLogLevel() >= (int)LogLevel)
            {
                Logger?.Log(debugLevel.ToLogLevel(), message, args);
            }
        }

        public ThreadQueue GetThreadQueue()
        {
            return ThreadQueue;
        }

        public object GetThreadProxy()
        {
            return ThreadProxy;
        }

        public SynchronizationContext SyncContext { get; private set; }

        protected virtual ILogger Logger
        {
            get { return GetThreadLogger(); }
        }

        protected virtual LogLevel LogLevel 
        { 
            get 
            {
                // A child always reports its parent's level, so a whole thread tree logs at the
                // root's level; the field only matters for a root.
                return ParentThread?.LogLevel ?? logLevel; 
            }
            set 
            {
                // On a child the stored value is the parent's current level and the argument is
                // ignored.
                logLevel =  ParentThread?.LogLevel ?? value; 
            }
        }

        protected virtual bool LogToFile 
        { 
            get 
            {
                // Resolves the same way as LogLevel: a child reports the root's flag, and setting
                // it on a child stores the parent's value.
                return ParentThread?.LogToFile ?? logToFile; 
            }
            set 
            {
                logToFile =  ParentThread?.LogToFile ?? value; 
            }
        }

        protected bool HasQuitSignal
        {
            get { return CancellationSource.IsCancellationRequested; }
            // Assigning false does nothing; once cancelled the signal can never be cleared.
            private set { if(value) CancellationSource.Cancel(); }
        }

        protected bool Disposed { get; private set; }
        protected WorkerThread ParentThread { get; private set; }
        protected string ThreadName {  get { return Thread?.Name ?? string.Empty; } }
        protected Thread Thread { get; private set; }
        private bool logToFile;
        private LogLevel logLevel;
        private List<string> loggingScope;
        private WorkerThread ThreadProxy { get; set; }

        public void AddTimer(TimerTickHandler tickHandler, int intervalMilliseconds)
        {
            ThreadTimers.Add(new ThreadTimer(tickHandler, intervalMilliseconds));
        }

        public void AddAsyncTimer(Func<CancellationToken, Task> tickHandler, int intervalMilliseconds)
        {
            // The handler receives this thread's token, so Quit or Dispose cancels it.
            ThreadTimers.Add(new ThreadTimerAsync(tickHandler, intervalMilliseconds, GetCancellationToken()));
        }

        public void RemoveTimer(TimerTickHandler tickHandler)
        {
            // Matches by delegate equality and removes every timer registered with that handler,
            // not just the first.
            ThreadTimers.RemoveAll(t => t is ThreadTimer timer && timer.Handler == tickHandler);
        }

        public void RemoveAsyncTimer(Func<CancellationToken, Task> tickHandler)
        {
            ThreadTimers.RemoveAll(t => t is ThreadTimerAsync timer && timer.Handler == tickHandler);
        }

        public void RestartTimer(TimerTickHandler tickHandler, int intervalMilliseconds)
        {
            // Replacing the timer object restarts its interval countdown from zero.
            RemoveTimer(tickHandler);
            AddTimer(tickHandler, intervalMilliseconds);
        }

        public void RestartAsyncTimer(Func<CancellationToken, Task> tickHandler, int intervalMilliseconds)
        {
            RemoveAsyncTimer(tickHandler);
            AddAsyncTimer(tickHandler, intervalMilliseconds);
        }

        public void ClearTimers()
        {
            ThreadTimers.Clear();
        }

        public void LogUnhandledException(Exception ex, [CallerMemberName] string memberName = "")
        {
            try
            {
                // Stops a failing logger from escaping the catch blocks in ThreadMain and ending
                // the loop.
                OnUnhandledException(ex, memberName);
            }
            catch
            {
                // supress exception logging on OnUnhandledException
            }
        }

        protected void RegisterChildThread(WorkerThread childThread)
        {
            ChildThreads.Add(childThread);
        }

        protected void UnregisterChildThread(WorkerThread childThread)
        {
            ChildThreads.Remove(childThread);
        }

        protected void RegisterParentChildThread(WorkerThread childThread)
        {
            // Registers the given thread with this thread's parent, making it a sibling of this
            // thread rather than its child.
            ParentThread?.RegisterChildThread(childThread);
        }

        protected void UnregisterParentChildThread(WorkerThread childThread)
        {
            ParentThread?.UnregisterChildThread(childThread);
        }

        protected void StartThread()
        {
            // Logged on the caller's thread, before the worker starts.
            DebugLog($"Starting thread <{Thread.Name}>", DebugLevel.Info);
            Thread.Start();
        }

        protected virtual void MainLoop()
        {

        }

        protected virtual void OnStartThread()
        {

        }

        protected virtual void OnTerminateThread()
        {

        }

        public CancellationToken GetCancellationToken()
        {
            return CancellationSource.Token;
        }

        protected virtual void OnUnhandledException(Exception ex, [CallerMemberName] string memberName = "")
        {
            if (AutoDebug == false)
            {
                return;
            }

            if (LogLevel == LogLevel.None)
            {
                return;
            }

            Logger?.LogUnhandledException(ex, memberName: memberName);
        }

        protected virtual string GetLoggingCategory()
        {
            // Recursion means the category is always the root thread's name, so a whole tree
            // shares one logger category.
            if (ParentThread == null)
            {
                return ThreadName;
            }
            else
            {
                return ParentThread.GetLoggingCategory();
            }
        }

        protected virtual List<string> GetLoggingScope()
        {
            // Cached after the first call. Example: root "Main", child "Conn", grandchild
            // "ProtocolSerial" give [], ["Conn"] and ["Conn", "ProtocolSerial"]; the root name is
            // left out because it is already the category.
            if(loggingScope != null)
            {
                return loggingScope;
            }
            if(ParentThread == null)
            {
                loggingScope =  new List<string>();
            }
            else
            {
                loggingScope = new List<string>(ParentThread.GetLoggingScope());
                loggingScope.Add(ThreadName);
            }
            return loggingScope;
        }

        protected virtual void Quit()
        {
            HasQuitSignal = true;
            // Runs on the worker thread when dequeued from QuitAndWaitForThread, or directly from
            // an override.
            ThreadQueue?.CloseQueue();
        }

        private void ThreadMain()
        {
            try
            {
                // Code on this thread that captures SynchronizationContext.Current gets
                // SyncContext.
                SynchronizationContext.SetSynchronizationContext(SyncContext);
                OnStartThread();
                while (!HasQuitSignal)
                {
                    try
                    {
                        // Iterates a snapshot so handlers can add or remove timers during a tick.
                        foreach (var timer in ThreadTimers.ToArray())
                        {
                            // Quit is checked between timers and around MainLoop so a quit raised
                            // by one stage skips the rest of the iteration.
                            if (HasQuitSignal)
                            {
                                break;
                            }
                            try
                            {
                                timer.CheckTimer();
                            }
                            catch (Exception ex)
                            {
                                LogUnhandledException(ex, nameof(ThreadMain));
                            }
                        }

                        if (HasQuitSignal)
                        {
                            break;
                        }
                        MainLoop();
                        if (HasQuitSignal)
                        {
                            break;
                        }
                        WaitForCommand();
                    }
                    catch (Exception ex)
                    {
                        // This catch keeps the loop alive after a failing MainLoop or queue check;
                        // the outer catch only sees failures from setup, OnStartThread or a
                        // rethrown abort.
                        LogUnhandledException(ex, nameof(ThreadMain));
                    }
                }
            }
            catch (Exception ex)
            {
                LogUnhandledException(ex, nameof(ThreadMain));
            }
            finally
            {
                // No quit signal here means the loop ended by an exception, for example from
                // OnStartThread or an abort.
                if (HasQuitSignal)
                {
                    DebugLog($"Thread <{Thread.Name}> termination requested", DebugLevel.Info);
                }
                else
                {
                    DebugLog($"Thread <{Thread.Name}> terminated unexpectedly", DebugLevel.Warning);
                }
                // Cancels the token before teardown so async timers and token holders see the
                // shutdown.
                HasQuitSignal = true;
                TerminateThread();
            }
        }

        /// <summary>
        /// Runs on the worker thread. It unregisters from the parent first so the parent's own
        /// teardown will not try to exit this thread again.
        /// </summary>
        private void TerminateThread()
        {
            DebugLog($"Thread <{Thread.Name}> terminating", DebugLevel.Info);
            ParentThread?.UnregisterChildThread(this);
            OnTerminateThread();

            foreach (var childThread in ChildThreads.ToArray())
            {
                if (childThread.Thread.IsAlive)
                {
                    // Each live child is exited in turn, and each can block for up to 40 s, so
                    // teardown time grows with the number of children.
                    childThread.ExitThread();
                }
            }
            // Children that were never started are dropped here without being exited.
            ChildThreads.Clear();

            Dispose();
        }

        private ILogger GetThreadLogger()
        {
            // The client category gets the shared client logger, with no per-thread options or
            // scope.
            if (GetLoggingCategory() == UnisonLog.ClientName)
            {
                return UnisonLog.Client;
            }
            
            // Create Protocol Logger
            if (IsProtocolScope(out string protocolCategory))
            {
                // A logger is fetched and configured on every read of Logger, so later changes to
                // LogToFile or LogLevel apply; protocol loggers get no scope.
                return (UnisonLog.Custom(GetLoggingCategory() + "/" + protocolCategory) as IUnisonLogger).Configure(options =>
                {
                    options.LogToFile = LogToFile;
                    options.LogLevel = LogLevel;
                });
            }
            else
            {
                var logger = (UnisonLog.Custom(GetLoggingCategory()) as IUnisonLogger).Configure(options =>
                {
                    options.LogToFile = LogToFile;
                    options.LogLevel = LogLevel;
                });
                var loggingScope = GetLoggingScope();
                if (loggingScope == null || loggingScope.Count == 0)
                {
                    return logger;
                }
                return new ScopedLogger(logger, loggingScope);
            }
        }

        private bool IsProtocolScope(out string protocolCategory)
        {
            protocolCategory = string.Empty;
            // Takes the first scope entry starting with "Prot". Example: "ProtocolSerial" gives
            // "Protocol (Serial)" and a logger named "Main/Protocol (Serial)"; a bare "Prot" gives
            // "Protocol".
            var protocolScope = GetLoggingScope().FirstOrDefault(s => s.StartsWith("Prot"));
            if (string.IsNullOrEmpty(protocolScope))
            {
                return false;
            }
            // The longer prefix "Protocol" (8 chars) is tested first, otherwise "Prot" (4 chars)
            // would be cut and leave "ocol...".
            var trimmed = protocolScope.StartsWith("Protocol") ? protocolScope.Substring(8, protocolScope.Length - 8) : protocolScope.Substring(4, protocolScope.Length - 4);
            protocolCategory = string.IsNullOrEmpty(trimmed) ? "Protocol" : $"Protocol ({trimmed})";
            return true;
        }
        
        private void WaitForCommand()
        {
            // Waits for commands for up to CommandTimeoutMilliSeconds per iteration, with
            // MaxCommandLoopMilliSeconds as the second limit passed to the queue.
            ThreadQueue.CheckQueue(CommandTimeoutMilliSeconds, MaxCommandLoopMilliSeconds);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The guard makes a second Dispose harmless; TerminateThread disposes on exit and an
            // owner may dispose again.
            if (Disposed == false)
            {
                if (disposing)
                {
                    ThreadQueue.Dispose();
                    // Cancel comes before Dispose so token holders see the cancellation before the
                    // source is released.
                    CancellationSource.Cancel();
                    CancellationSource.Dispose();
                }
                Disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
