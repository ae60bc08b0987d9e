using System.Threading;

namespace Solrovia.Unison.Common.Tasks.Legacy
{
    /// <summary>
    /// A legacy task that merges everything enqueued since its last run into one batch.
    /// </summary>
    internal abstract class BatchedLegacyTask<T> : ILegacyTask where T : class, IMergeable
    {
        private readonly AutoResetEvent _ready = new AutoResetEvent(false);
        private readonly object _lock = new object();
        private T _batch;

        public bool IsConcurrent => false;

        public WaitHandle ReadyToDoWork => _ready;

        public void Enqueue(T work)
        {
            lock (_lock)
            {
                if (_batch == null) _batch = work;
                else _batch.Merge(work);
            }
            _ready.Set();
        }

        /// <summary>
        /// Takes the batch collected so far, or null when nothing was enqueued.
        /// </summary>
        protected T GetBatchedWork()
        {
            lock (_lock)
            {
                var batch = _batch;
                _batch = null;
                return batch;
            }
        }

        public virtual void DoWork()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnStop()
        {
        }

        public void Dispose()
        {
            _ready.Dispose();
        }
    }
}
