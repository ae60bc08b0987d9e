/*
 * Runs one process-wide worker thread that drives the database history manager.
 * StartHistoryManagerThread creates it once and hands it a clone of the given context.
 * OnStartThread then binds that clone, initialises the manager with it, and schedules history
 * checks (500 ms by default) and subscriber moves every 20 s. Other contexts join or leave as
 * consumers through the static AddContext and RemoveContext, which do nothing when no thread
 * exists.
 */
using WELNETEC.Threading;

using Solrovia.Unison.Common.DbHistory;

using System;
using System.Threading;

namespace WELNETEC.DataAccessLayer.DbHistory
{
    public class DbHistoryThread : WorkerThread
    {
        private static readonly object createLock = new object();

        private DbHistoryThread(WELNETEC4Main mainDB, WorkerThread parentThread, int checkHistoryIntervalMS, bool enabled) : base("DbHistoryThread", parentThread)
        {
            // The thread works on its own clone instead of the caller's context, and OnStartThread
            // locks that clone to the thread.
            ManagerDb = mainDB.Clone(true, false);

            Manager = new WELNETECDbHistoryManager(this, enabled);
            CheckHistoryIntervalMS = checkHistoryIntervalMS;
            // This is called last, after Manager and the interval are set, because OnStartThread
            // reads both.
            StartThread();
        }
        private const Int32 DefaultCheckHistoryIntervalMS = 500;
        private const Int32 CheckSubscribersToMoveMS = 20 * 1000;
        private static DbHistoryThread HistoryThread { get; set; }

        private WELNETECDbHistoryManager Manager { get; set; }
        private WELNETEC4Main ManagerDb { get; }

        private Int32 CheckHistoryIntervalMS { get; }

        public static WorkerThread StartHistoryManagerThread(WELNETEC4Main mainDB, WorkerThread parentThread, Int32 checkHistoryIntervalMS = DefaultCheckHistoryIntervalMS, Boolean enabled = true)
        {
            // This unlocked check is repeated inside the lock, so two starts at the same time
            // cannot both create a thread.
            if (HistoryThread != null)
            {
                throw new InvalidOperationException($"DbHistoryThread is already running");
            }
            lock (createLock)
            {
                if (HistoryThread != null)
                {
                    throw new InvalidOperationException($"DbHistoryThread is already running");
                }

                HistoryThread = new DbHistoryThread(mainDB, parentThread, checkHistoryIntervalMS, enabled);
                return HistoryThread;
            }
        }

        /// <summary>
        /// Has the running history thread hand its batches to the context, on the given
        /// synchronization context; nothing happens while no history thread runs.
        /// </summary>
        internal static void AddContext(WELNETEC4Main context, SynchronizationContext syncContext)
        {
            HistoryThread?.Manager.AddConsumer(context, syncContext);
        }

        /// <summary>
        /// Like AddContext, this does nothing when no history thread has been started.
        /// </summary>
        internal static void RemoveContext(WELNETEC4Main context)
        {
            HistoryThread?.Manager.RemoveConsumer(context);
        }

        protected override void OnStartThread()
        {
            ManagerDb.LockToThread();
            Manager.InitInThread(ManagerDb);

            AddTimer(Manager.CheckHistory, CheckHistoryIntervalMS);
            AddTimer(Manager.CheckSubscribersToMove, CheckSubscribersToMoveMS);
        }

        protected override void OnTerminateThread()
        {
            // The null-conditional covers a termination that happens before Manager is assigned.
            Manager?.Dispose();
        }
    }
}
