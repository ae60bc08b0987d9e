using System;
using System.Threading;

namespace Solrovia.Unison.Common.Tasks
{
    /// <summary>
    /// A task whose activator is set Interval milliseconds after start and after each run of
    /// OnWorkAction; a changed Interval or OnWorkAction applies from the next tick on.
    /// </summary>
    public class TimerTask : ITask
    {
        private Timer _timer;

        public TaskActivator Activator { get; } = new TaskActivator();

        public int Interval { get; set; }

        public Action OnStartAction { get; set; }

        public Action OnWorkAction { get; set; }

        public void OnStart()
        {
            OnStartAction?.Invoke();
            _timer = new Timer(_ => Activator.Set(), null, Math.Max(0, Interval), Timeout.Infinite);
        }

        public void DoWork()
        {
            try
            {
                OnWorkAction?.Invoke();
            }
            finally
            {
                _timer?.Change(Math.Max(0, Interval), Timeout.Infinite);
            }
        }

        public void OnStop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
