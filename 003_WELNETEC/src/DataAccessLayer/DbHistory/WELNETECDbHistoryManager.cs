/*
 * Routes the shared history manager's logging to the worker thread that owns it. Errors and info
 * messages go to that thread's debug log at matching levels, and unhandled exceptions go to its
 * exception logger.
 */
using WELNETEC.Threading;

using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.DbHistory;

using System;

namespace WELNETEC.DataAccessLayer.DbHistory
{
    internal class WELNETECDbHistoryManager : DbHistoryManager
    { 
        private WorkerThread Thread { get; }

        public WELNETECDbHistoryManager(WorkerThread dbHistoryThread, Boolean enabled) : base(enabled)
        {
            Thread = dbHistoryThread;
        }

        protected override void LogError(String message)
        {
            Thread.DebugLog(message, DebugLevel.Error);
        }

        protected override void LogInfo(String message)
        {
            Thread.DebugLog(message, DebugLevel.Info);
        }

        protected override void LogUnhandledException(Exception ex)
        {
            Thread.LogUnhandledException(ex, nameof(LogUnhandledException));
        }
    }
}
