/*
 * Runs each registered task through a per-task Entry. The Entry subscribes to the task's activator
 * and, on each signal, queues one pool work item unless one is already running. The work item
 * takes a slot from the shared semaphore, calls OnStart on its first pass, then calls DoWork as
 * long as Reset reports a new signal, and releases the slot when idle. Registering, removing, Run
 * and Stop change the entry list under one lock but attach or detach entries outside it, since
 * Detach may block until running work ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Solrovia.Unison.Common.Logger;

namespace Solrovia.Unison.Common.Tasks
{
    /// <summary>
    /// Runs registered tasks on pool threads: OnStart once, DoWork each time the task's activator
    /// is set (never two DoWork calls of one task at once), OnStop on removal or Stop. At most
    /// maxConcurrentTasks tasks work at the same time.
    /// </summary>
    public class TaskManager : ITaskRunner
    {
        private readonly string _name;
        /// <summary>
        /// Shared by all entries; it holds back a work item until one of the slots is free.
        /// </summary>
        private readonly SemaphoreSlim _slots;
        private readonly List<Entry> _entries = new List<Entry>();
        private bool _running;

        public TaskManager(int maxConcurrentTasks, string name)
        {
            _name = name;
            // A count of zero or less still gives one slot.
            _slots = new SemaphoreSlim(Math.Max(1, maxConcurrentTasks));
        }

        public void RegisterTask(ITask task)
        {
            var entry = new Entry(this, task);
            lock (_entries)
            {
                // Registering a task that is already in the list does nothing; the Entry made
                // above is dropped.
                if (_entries.Any(e => e.Task == task)) return;
                _entries.Add(entry);
                // Before Run the entry only waits in the list, and Run attaches it.
                if (!_running) return;
            }
            entry.Attach();
        }

        public void RemoveTask(ITask task)
        {
            Entry entry;
            lock (_entries)
            {
                entry = _entries.FirstOrDefault(e => e.Task == task);
                if (entry == null) return;
                _entries.Remove(entry);
            }
            // Detach may wait for a running DoWork, so it runs after the list lock is released.
            entry.Detach();
        }

        public void Run()
        {
            List<Entry> entries;
            lock (_entries)
            {
                if (_running) return;
                _running = true;
                entries = _entries.ToList();
            }
            entries.ForEach(e => e.Attach());
        }

        public void Stop()
        {
            List<Entry> entries;
            lock (_entries)
            {
                if (!_running) return;
                _running = false;
                entries = _entries.ToList();
            }
            // Each Detach waits for its own task's running work, one entry at a time.
            entries.ForEach(e => e.Detach());
        }

        private sealed class Entry
        {
            private readonly TaskManager _owner;
            private bool _attached;
            private bool _started;
            /// <summary>
            /// True from the moment a work item is queued until the work loop exits, which keeps
            /// one task from being worked on by two threads.
            /// </summary>
            private bool _busy;
            /// <summary>
            /// The thread running the loop, so a Detach called from inside the task's own work does
            /// not wait on itself.
            /// </summary>
            private Thread _worker;

            public Entry(TaskManager owner, ITask task)
            {
                _owner = owner;
                Task = task;
            }

            public ITask Task { get; }

            public void Attach()
            {
                lock (this)
                {
                    if (_attached) return;
                    _attached = true;
                }
                if (Task.Activator != null) Task.Activator.ActivatorSet += OnActivatorSet;
                Schedule();
            }

            /// <summary>
            /// Waits for a running DoWork to end (unless called from it), then calls OnStop.
            /// </summary>
            public void Detach()
            {
                lock (this)
                {
                    if (!_attached) return;
                    _attached = false;
                    if (Task.Activator != null) Task.Activator.ActivatorSet -= OnActivatorSet;
                    while (_busy && _worker != Thread.CurrentThread) Monitor.Wait(this);
                    // A task that never reached OnStart gets no OnStop.
                    if (!_started) return;
                    _started = false;
                }
                try
                {
                    Task.OnStop();
                }
                catch (Exception e)
                {
                    SupervisorLog.Error($"{_owner._name}: {Task.GetType().Name} failed to stop", e);
                }
            }

            private void OnActivatorSet(ActivatorSetEventArgs e)
            {
                Schedule();
            }

            private void Schedule()
            {
                lock (this)
                {
                    if (!_attached || _busy) return;
                    _busy = true;
                }
                ThreadPool.QueueUserWorkItem(_ => Work());
            }

            private void Work()
            {
                // The slot is taken before the first check, so a queued item can sit here while
                // all slots are busy.
                _owner._slots.Wait();
                try
                {
                    lock (this) _worker = Thread.CurrentThread;
                    // On the first pass _started is false, so OnStart runs without needing a
                    // signal; later passes go on only if Reset finds one.
                    while (true)
                    {
                        lock (this)
                        {
                            // The activator is read under the lock, so a Set after this point
                            // finds the entry idle and schedules it again.
                            if (!_attached || (_started && !(Task.Activator?.Reset() ?? false)))
                            {
                                _busy = false;
                                _worker = null;
                                Monitor.PulseAll(this);
                                return;
                            }
                        }
                        try
                        {
                            if (!_started)
                            {
                                Task.OnStart();
                                _started = true;
                            }
                            else
                            {
                                Task.DoWork();
                            }
                        }
                        catch (Exception e)
                        {
                            // A failing OnStart still counts as started, so the next signal calls
                            // DoWork and a later Detach calls OnStop.
                            _started = true;
                            SupervisorLog.Error($"{_owner._name}: {Task.GetType().Name} failed", e);
                        }
                    }
                }
                finally
                {
                    _owner._slots.Release();
                }
            }
        }
    }
}
