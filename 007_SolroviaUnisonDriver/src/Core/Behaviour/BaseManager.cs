/*
 * Base for managers that run as tasks. DatabaseVersionChanged merges incoming database version
 * details into a pending set and sets the Activator, so the task runner can call DoWork. DoWork
 * takes and clears that set through GetDatabaseVersionInfo. VersionLock guards both the pending
 * set and ManagerVersion, and raising ManagerVersion wakes threads blocked in WaitForVersion.
 * Handler tasks from the subclass's GetHandlerTasks join Tasks as RegisterHandler is enumerated
 * and leave it when they raise Disposing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Driver.Core.Version;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    internal abstract class BaseManager : IManager
    {


        public TaskActivator Activator { get; } = new TaskActivator();

        protected HandlerTaskList<IHandlerTask> Tasks;
        private long _version;
        private readonly IVersionProviderService _versionProvider;

        protected BaseManager(ITaskRunner taskRunner, IVersionProviderService versionProvider)
        {
            Tasks = new HandlerTaskList<IHandlerTask>(taskRunner);
            _versionProvider = versionProvider;
        }


        public abstract ITableChangeFilter Filter { get; }

        protected readonly object VersionLock = new object();
        protected readonly DatabaseVersionInfo VersionToProcess = new DatabaseVersionInfo();

        public void DatabaseVersionChanged(DatabaseVersionInfo versionDetails)
        {
            // This lock pairs with the one in GetDatabaseVersionInfo, so details merged here end
            // up in either the snapshot it takes or the next one, and are not lost by its Clear.
            lock (VersionLock)
            {
                VersionToProcess.Merge(versionDetails);

                Activator.Set();
            }
        }

        public long ManagerVersion
        {
            get => Interlocked.Read(ref _version);
            protected set
            {
                lock (VersionLock)
                {
                    // The version only moves forward: setting 5 while it is 7 leaves 7 and wakes
                    // no waiter.
                    if (value <= _version) return;
                    // The Interlocked write lets the getter read the 64-bit value without taking
                    // VersionLock.
                    Interlocked.Exchange(ref _version, value);

                    Monitor.PulseAll(VersionLock);
                }
            }
        }

        /// <summary>
        /// Returns true once ManagerVersion reaches minimumVersion. Each pulse starts a fresh timed
        /// wait, and a wait that times out ends the loop with one final check.
        /// </summary>
        public bool WaitForVersion(long minimumVersion, int timeoutInMilliseconds)
        {
            lock (VersionLock)
            {
                if (_version >= minimumVersion) return true;

                while (Monitor.Wait(VersionLock, timeoutInMilliseconds))
                {
                    if (_version >= minimumVersion) return true;
                }

                return _version >= minimumVersion;
            }
        }

        /// <summary>
        /// This is a lazy iterator: tasks are added to Tasks, and hooked for removal, only as the
        /// caller enumerates the result, so a result that is never enumerated registers nothing.
        /// </summary>
        public IEnumerable<IHandlerTask> RegisterHandler<TNodeType>(INodeEssence node)
        {
            foreach (var task in GetHandlerTasks<TNodeType>(node))
            {
                Tasks.Add(task);

                task.Disposing += UnregisterHandler;
                yield return task;
            }
        }

        /// <summary>
        /// Disposing handler: it detaches itself, removes the task from Tasks and its runner, and
        /// for a versioned task tells the version provider to drop that task's current version.
        /// </summary>
        private void UnregisterHandler(object sender, EventArgs e)
        {
            if (!(sender is IHandlerTask task)) return;

            task.Disposing -= UnregisterHandler;

            Tasks.Remove(task);

            if (!(task is IVersionedHandlerTask termTask)) return;

            _versionProvider.Drop(termTask.CurrentVersion);
        }

        protected abstract IEnumerable<IHandlerTask> GetHandlerTasks<TNodeType>(INodeEssence node);

        public virtual void OnStart()
        {
            SupervisorLog.Debug($@"Starting {GetType().Name}...", nameof(OnStart));
        }

        public virtual void OnStop()
        {
        }

        /// <summary>
        /// Get current DB versions to process.  This will
        /// clear all existing DB versions to process.
        /// </summary>
        protected DatabaseVersionInfo GetDatabaseVersionInfo()
        {
            var versionToProcess = new DatabaseVersionInfo();
            lock (VersionLock)
            {
                versionToProcess.Merge(VersionToProcess);
                VersionToProcess.Clear();
            }

            return versionToProcess;
        }


        public abstract void DoWork();
    }
}
