using System;
using System.Collections.Concurrent;

namespace Solrovia.Unison.Common.Tasks
{
    /// <summary>
    /// A task that hands each enqueued item, in order, to OnWorkAction on the runner's thread.
    /// </summary>
    public class QueueTask<T> : ITask
    {
        private readonly ConcurrentQueue<T> _queue = new ConcurrentQueue<T>();
        private volatile bool _stopped;

        public TaskActivator Activator { get; } = new TaskActivator();

        public Action<T> OnWorkAction { get; set; }

        /// <summary>
        /// Returns false once the task has stopped, since nothing would take the item.
        /// </summary>
        public bool Enqueue(T item)
        {
            if (_stopped) return false;
            _queue.Enqueue(item);
            Activator.Set();
            return true;
        }

        public void DoWork()
        {
            while (_queue.TryDequeue(out var item))
            {
                try
                {
                    OnWorkAction?.Invoke(item);
                }
                catch
                {
                    if (!_queue.IsEmpty) Activator.Set();
                    throw;
                }
            }
        }

        public void OnStart()
        {
            _stopped = false;
        }

        public void OnStop()
        {
            _stopped = true;
        }
    }
}
