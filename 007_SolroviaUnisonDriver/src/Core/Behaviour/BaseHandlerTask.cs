/*
 * Runs a versioned handler's work when a TaskActivator is signalled and retries failed runs with a
 * one-shot timer, tracking whether it is idle, processing or waiting for a retry. DoWork runs
 * OnWorkAction under the _working lock. On success the state returns to Idle, and an activation
 * requested during the run signals the activator again. On failure it moves to IsWaitingForTimer
 * and the timer signals the activator after 10 or 60 seconds. OnStart subscribes to version
 * unsynchronization, which signals the activator and resets the version to 0. Subclasses use the
 * helpers to run handler Synchronize and Update calls through the driver code handler.
 */
using System;
using System.Threading;
using Autofac;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Driver.Core.Version;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    internal abstract class BaseHandlerTask: IVersionedHandlerTask
    {
        private readonly Timer _retryTimer;
        private readonly TaskActivator _activator;
        /// <summary>
        /// Counts consecutive failed runs, from 0 up to MaxNumberOfFailures, and is reset to 0 by
        /// the next success.
        /// </summary>
        private int _numberOfFailures;
        private const int MaxNumberOfFailures = 5;

        private enum HandlerState
        {
            Idle,
            IsProcessing,
            IsWaitingForTimer
        }

        /// <summary>
        /// Records an activation that arrived while a run was in progress; DoWork reads it and
        /// clears it at the end of the run.
        /// </summary>
        private bool _activateRequested = false;
       
        /// <summary>
        /// _working keeps DoWork and version-unsynchronized handling from overlapping; _runLock
        /// guards the state that SetActivation reads, and DoWork takes it inside _working.
        /// </summary>
        private readonly object _working = new object();
        private readonly object _runLock = new object();

        protected readonly ILogChannel LogChannel;
        protected readonly IDriverLevelCodeHandler DriverCodeHandler;
        private readonly ILifetimeScope _container;
        private HandlerState _currentState;

        public TaskActivator Activator
        {
            get { return _activator; }
        }
        public INodeIdentifier Node
        {
            get { return CurrentVersion.Node; }
        }
        public string TreePath
        {
            get
            {
                return CurrentVersion.TreePath;
            }
        }

        public virtual long TaskVersion
        {
            get
            {
                return CurrentVersion.Version;
            }
        }

        public IVersion CurrentVersion
        {
            get;
        }

        protected BaseHandlerTask(IVersion version, ILogChannel logChannel, IDriverLevelCodeHandler handler, ILifetimeScope container)
        {
            CurrentVersion = version;
            LogChannel = logChannel;
            _activator = new TaskActivator();
            // Created disabled, with due time and period both infinite; SetupRetry arms it only
            // after a failure.
            _retryTimer = new Timer(TimerFired, this, Timeout.Infinite, Timeout.Infinite);
            _numberOfFailures = 0;
            DriverCodeHandler = handler;
            _container = container;
            DriverCodeHandler.SetDriverLogChannel(logChannel);
        }

        /// <summary>
        /// While processing, the request is held in a flag instead of signalling, so the run in
        /// progress finishes first; while waiting for the timer it is dropped because the timer
        /// will signal anyway.
        /// </summary>
        public void SetActivation()
        {
            lock (_runLock)
            {
                switch (_currentState)
                {
                    case HandlerState.Idle:
                        Activator.Set();
                        break;
                    case HandlerState.IsProcessing:
                        _activateRequested = true;
                        break;
                    case HandlerState.IsWaitingForTimer:
                        break;
                }
            }
        }
        public virtual void OnStart()
        {
            CurrentVersion.OnVersionUnsynchronized += VersionUnsynchronized;
            // Signals once at start so the first run happens without waiting for a version change.
            Activator.Set();
            OnStartAction?.Invoke();
        }

        private void VersionUnsynchronized(object sender, EventArgs e)
        {
            lock (_working)
            {
                // Held under _working so the signal and the reset of the version to 0 cannot
                // interleave with a run in progress.
                SetReady();
                CurrentVersion.Update(0);
            }
        }

        public virtual void OnStop()
        {
            CurrentVersion.OnVersionUnsynchronized -= VersionUnsynchronized;
            OnStopAction?.Invoke();
        }

        public virtual void DoWork()
        {
            lock (_working)
            {
                _currentState = HandlerState.IsProcessing;
                var Success = false;
                try
                {
                    // A null OnWorkAction gives false here and is handled as a failure, so it is
                    // retried on the timer.
                    Success = OnWorkAction?.Invoke() == true;
                }
                catch (Exception Ex)
                {
                    LogChannel.Error("Failed to process '{0}' version changes for Node {1}.  Exception: {2}",
                        CurrentVersion.Name, TreePath, Ex);
                }
                finally
                {
                    lock (_runLock)
                    {
                        // Taken inside _working, so SetActivation sees the final state of this
                        // run; SetupRetry takes _runLock again, which Monitor allows for the same
                        // thread.
                        _currentState = Success ? HandlerState.Idle : HandlerState.IsWaitingForTimer;
                        SetupRetry(Success);
                        TriggerActivation(Success);
                        // Cleared after a failure too, where the retry timer stands in for the
                        // deferred request.
                        _activateRequested = false;
                    }
                }
            }
        }

        private void SetupRetry(Boolean processingSucceeded)
        {
            lock (_runLock)
            {
                // Example: five failures in a row raise the count 1, 2, 3, 4, 5, and a sixth
                // leaves it at 5.
                _numberOfFailures = processingSucceeded ? 0 : Math.Min(_numberOfFailures+1, MaxNumberOfFailures);
                // Period is infinite, so each failure schedules exactly one retry; success cancels
                // any pending one.
                _retryTimer.Change(processingSucceeded ? Timeout.Infinite : RetryInterval, Timeout.Infinite);
            }
        }

        private void TimerFired(object context)
        {
            // Only signals; the state stays IsWaitingForTimer until the next DoWork sets
            // IsProcessing.
            Activator.Set();
        }

        private void TriggerActivation(Boolean processingSucceeded)
        {
            if (processingSucceeded && _activateRequested)
            {
                Activator.Set();
            }
        }
        public Action OnStartAction { get; set; }
        public Action OnStopAction { get; set; }
        public Func<Boolean> OnWorkAction { get; set; }
        
        protected virtual int RetryInterval
        {
            get
            {
                // Read after SetupRetry has updated the count, so failures one to four wait 10000
                // ms and the fifth and later wait 60000 ms.
                return _numberOfFailures >= MaxNumberOfFailures ? 60000 : 10000;
            }
        }

        protected void SetReady()
        {
            _activator.Set();
        }

        protected ILifetimeScope BeginLifetimeScope(INodeContext nc)
        {
            // Child scope with the node context registered, so components resolved from it receive
            // this node; the caller owns and disposes the scope.
            return _container.BeginLifetimeScope(b =>
            {
                b.RegisterInstance(nc).As<INodeContext>();
            });
        }

        protected Boolean HandleSynchronize<TNodeType, TDataType>(IUpdateHandler<TNodeType, TDataType> handler, INodeContext nc,
            System.Collections.Generic.IEnumerable<TDataType> changes)
        {
            return DriverCodeHandler.HandleWithoutRethrow(() => handler.Synchronize(nc, changes), "Synchronize");
        }

        protected Boolean HandleUpdate<TNodeType, TDataType>(IUpdateHandler<TNodeType, TDataType> handler, INodeContext nc, ChangeSet<TDataType> changes)
        {
            // An empty change set counts as success without calling the handler.
            if (0 >= changes.Count)
                return true;
            return DriverCodeHandler.HandleWithoutRethrow(() => handler.Update(nc, changes), "Update");
        }

        protected Boolean HandleSynchronize<THandlerType, TDataType, TChangesetType>(
            IUpdateHandler<THandlerType, TDataType, TChangesetType> handler, INodeContext nc,
            System.Collections.Generic.IEnumerable<TDataType> changes)
        {
            return DriverCodeHandler.HandleWithoutRethrow(() => handler.Synchronize(nc, changes), "Synchronize");
        }

        protected Boolean HandleUpdate<TNodeType, TDataType, TChangesetType>(IUpdateHandler<TNodeType, TDataType, TChangesetType> handler, INodeContext nc, TChangesetType changes)
            where TChangesetType : ChangeSet<TDataType>
        {
            if (0 >= changes.Count)
                return true;
            return DriverCodeHandler.HandleWithoutRethrow(() => handler.Update(nc, changes), "Update");
        }

        public event EventHandler Disposing;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed = false;
        /// <summary>
        /// Raises Disposing only on the first call with disposing true; a call with false does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                Disposing?.Invoke(this, EventArgs.Empty);
                _disposed = true;
            }
        }
    }
}
