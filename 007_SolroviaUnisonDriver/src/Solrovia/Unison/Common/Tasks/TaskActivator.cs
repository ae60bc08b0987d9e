using System.Threading;

namespace Solrovia.Unison.Common.Tasks
{
    /// <summary>
    /// Signals that a task has work: Set marks it and tells the runner that holds the task.
    /// </summary>
    public sealed class TaskActivator
    {
        private int _isSet;

        /// <summary>
        /// Raised on every Set; the task runner subscribes when the task is registered.
        /// </summary>
        public event ActivatorSetEventHandler ActivatorSet;

        public void Set()
        {
            Interlocked.Exchange(ref _isSet, 1);
            ActivatorSet?.Invoke(new ActivatorSetEventArgs { Signal = this });
        }

        /// <summary>
        /// Clears the signal and returns whether it was set.
        /// </summary>
        internal bool Reset()
        {
            return Interlocked.Exchange(ref _isSet, 0) == 1;
        }
    }
}
