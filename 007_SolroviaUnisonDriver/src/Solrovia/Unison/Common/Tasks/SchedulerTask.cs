/*
 * Holds commands keyed by string, each with an activation time, and runs the due ones on the task
 * runner's thread. ScheduleCommand and the one-shot timer both set the activator. DoWork takes the
 * due commands out under the lock, re-arms the timer for the earliest remaining one, and only then
 * runs them outside the lock. OnStart must create the timer before any re-arming can take effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Solrovia.Unison.Common.Tasks
{
    /// <summary>
    /// Runs each scheduled command once its activation time (local time) has come; a command
    /// scheduled under a key already in use replaces the earlier one.
    /// </summary>
    internal class SchedulerTask : ITask, ITaskScheduler
    {
        private readonly Dictionary<string, Tuple<DateTime, ITaskExecutor>> _commands = new Dictionary<string, Tuple<DateTime, ITaskExecutor>>();
        private Timer _timer;

        public TaskActivator Activator { get; } = new TaskActivator();

        public void ScheduleCommand(string key, DateTime activationTime, ITaskExecutor command)
        {
            lock (_commands) _commands[key] = Tuple.Create(activationTime, command);
            Activator.Set();
        }

        public ITaskExecutor DismissCommand(string key)
        {
            lock (_commands)
            {
                if (!_commands.TryGetValue(key, out var entry)) return null;
                _commands.Remove(key);
                return entry.Item2;
            }
        }

        public void OnStart()
        {
            // Created with no due time, so it stays idle until DoWork arms it.
            _timer = new Timer(_ => Activator.Set());
        }

        public void DoWork()
        {
            List<ITaskExecutor> due;
            lock (_commands)
            {
                var now = DateTime.Now;
                var dueKeys = _commands.Where(c => c.Value.Item1 <= now).Select(c => c.Key).ToList();
                due = dueKeys.Select(k => _commands[k].Item2).ToList();
                dueKeys.ForEach(k => _commands.Remove(k));
                if (_commands.Count > 0)
                {
                    var wait = _commands.Values.Min(c => c.Item1) - now;
                    // A wait below zero is clamped to 0, so the timer fires at once; a long wait
                    // is capped just below int.MaxValue milliseconds. Example: an earliest command
                    // 1.5 s away gives Change(1500, Infinite).
                    _timer?.Change((long)Math.Min(Math.Max(wait.TotalMilliseconds, 0), int.MaxValue - 1), Timeout.Infinite);
                }
            }

            // Commands run outside the lock, so one of them may schedule or dismiss others without
            // blocking on it.
            foreach (var command in due)
            {
                command.Execute();
            }
        }

        public void OnStop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
