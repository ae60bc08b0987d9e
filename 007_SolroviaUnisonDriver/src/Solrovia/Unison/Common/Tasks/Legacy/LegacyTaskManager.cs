/*
 * Attaches each registered task's ReadyToDoWork handle to a thread-pool wait while the manager is
 * running. Start attaches every task and calls its OnStart; Stop unregisters each wait and then
 * calls OnStop. A task registered while running is attached at once, and one registered while
 * stopped waits for Start. A semaphore caps DoWork calls across all tasks, and locking on the task
 * object keeps one task's DoWork and OnStop from overlapping. Exceptions from task callbacks are
 * logged under the manager's name and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Solrovia.Unison.Common.Logger;

namespace Solrovia.Unison.Common.Tasks.Legacy
{
    /// <summary>
    /// Runs each registered legacy task's DoWork whenever its ReadyToDoWork handle is signalled,
    /// one call at a time per task and at most maxConcurrentTasks tasks at once.
    /// </summary>
    internal class LegacyTaskManager
    {
        private readonly string _name;
        private readonly SemaphoreSlim _slots;
        private readonly Dictionary<ILegacyTask, RegisteredWaitHandle> _tasks = new Dictionary<ILegacyTask, RegisteredWaitHandle>();
        private bool _running;

        public LegacyTaskManager(int maxConcurrentTasks, string name)
        {
            _name = name;
            // A count below 1 is raised to 1, so a value of 0 still lets one task run.
            _slots = new SemaphoreSlim(Math.Max(1, maxConcurrentTasks));
        }

        public void RegisterTask(ILegacyTask task)
        {
            lock (_tasks)
            {
                if (_tasks.ContainsKey(task)) return;
                // A null handle marks a task registered while stopped; Start replaces it with a
                // live wait.
                _tasks.Add(task, _running ? Attach(task) : null);
            }
        }

        public void RemoveTask(ILegacyTask task)
        {
            lock (_tasks)
            {
                if (task == null || !_tasks.TryGetValue(task, out var handle)) return;
                _tasks.Remove(task);
                Detach(task, handle);
            }
        }

        public void Start()
        {
            lock (_tasks)
            {
                if (_running) return;
                _running = true;
                // The keys are copied first so the loop can assign dictionary values while
                // iterating.
                foreach (var task in new List<ILegacyTask>(_tasks.Keys)) _tasks[task] = Attach(task);
            }
        }

        public void Stop()
        {
            lock (_tasks)
            {
                if (!_running) return;
                _running = false;
                foreach (var task in new List<ILegacyTask>(_tasks.Keys))
                {
                    Detach(task, _tasks[task]);
                    _tasks[task] = null;
                }
            }
        }

        private RegisteredWaitHandle Attach(ILegacyTask task)
        {
            Call(task, task.OnStart);
            // The wait stays registered after each signal and its timeout is infinite, so every
            // signal of the handle queues another callback and timedOut is never true.
            return ThreadPool.RegisterWaitForSingleObject(task.ReadyToDoWork, (state, timedOut) =>
            {
                // The slot is awaited on a pool thread, so while every slot is busy, further
                // callbacks hold pool threads blocked.
                _slots.Wait();
                try
                {
                    lock (task) Call(task, task.DoWork);
                }
                finally
                {
                    _slots.Release();
                }
            }, null, Timeout.Infinite, false);
        }

        private void Detach(ILegacyTask task, RegisteredWaitHandle handle)
        {
            if (handle == null) return;
            handle.Unregister(null);
            // The task lock makes OnStop wait for a DoWork that is already running.
            lock (task) Call(task, task.OnStop);
        }

        private void Call(ILegacyTask task, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                SupervisorLog.Error($"{_name}: {task.GetType().Name} failed", e);
            }
        }
    }
}
