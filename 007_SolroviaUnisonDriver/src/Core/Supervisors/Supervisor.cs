/*
 * Polls every half second for table version changes and hands them to the driver monitor while the
 * licence is valid. Run starts ApplicationLoop once on the thread pool. Stop sets a volatile flag
 * that the loop checks, and WaitForStop waits on that task. Each pass first checks the parent
 * process, then the licence, then pulls changes from the history monitor and moves its version up
 * to the highest one fed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Solrovia.Unison.Common.Tasks;
using Autofac;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver.Core.Supervisors
{
    using TaskManager = Solrovia.Unison.Common.Tasks.TaskManager;

    internal class Supervisor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container">IoC container</param>
        /// <param name="dbFactory">Database context factory</param>
        /// <param name="driverDetails">Supervisor context info</param>
        /// <param name="parentProcessId">Parent process Id</param>
        internal Supervisor(ILifetimeScope container, IUnisonDataContextFactory dbFactory, ISupervisorContextInfo driverDetails, int parentProcessId)
        {
            // Zero or a negative id means there is no parent to watch, so the loop then runs until
            // Stop is called.
            if (parentProcessId > 0)
            {
                _parentProcess = Process.GetProcessById(parentProcessId);
            }

            _driverTaskManager = new TaskManager(100, "Launcher");
            _licenceMonitor = new SupervisorLicenceMonitor(dbFactory, driverDetails.DriverTypeId, driverDetails.ServerPk);
            _historyMonitor = new SupervisorHistoryMonitor(dbFactory);
            _driverMonitor = new SupervisorDriverMonitor(container, dbFactory, _driverTaskManager, driverDetails);
        }
        
        /// <summary>
        /// Runs this instance.
        /// </summary>
        public void Run()
        {
            if (_applicationLoop != null)
            {
                return;
            }
            // Calls after the first return at the check above, so a second loop is not started.
            _applicationLoop = Task.Run(ApplicationLoop);
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            _stopped = true;
        }

        /// <summary>
        /// Waits for stop.
        /// </summary>
        /// <param name="timeout">The timeout.</param>
        public void WaitForStop(TimeSpan timeout)
        {
            // Does not stop the loop itself: unless Stop was called or the parent process has
            // exited, this waits the whole timeout. It returns at once if Run was never called.
            _applicationLoop?.Wait(timeout);
        }

        private void ApplicationLoop()
        {
            _driverTaskManager.Run();
            try
            {
                while (!_stopped)
                {
                    MainLoopLogic();
                    if (!_stopped)
                    {
                        Task.Delay(500).Wait();
                    }
                }
            }
            finally
            {
                // Runs even when a pass throws, so the driver tasks are stopped and the driver
                // monitor is reset whenever the loop ends.
                _driverTaskManager.Stop();
                _driverMonitor.Reset();
            }
        }

        private void MainLoopLogic()
        {
            if (_parentProcess != null && _parentProcess.HasExited)
            {
                _stopped = true;
                return;
            }

            if (!_licenceMonitor.IsLicenceValid())
            {
                // While the licence is invalid, both monitors are reset and no changes are read.
                _driverMonitor.Reset();
                _historyMonitor.Reset();
                return;
            }

            List<TableVersionInfo> changes = _historyMonitor.GetChanges();

            // Root nodes are checked on every pass, even when no changes came back.
            _driverMonitor.CheckRootNodes(changes);

            if (changes.Any())
            {
                _driverMonitor.FeedChanges(changes);
                // Moves the history monitor to the highest version fed; for example, versions 7
                // and 12 set it to 12.
                _historyMonitor.SetCurrentVersion(changes.Max(c => c.Version));
            }
        }

        private readonly SupervisorDriverMonitor _driverMonitor;
        private readonly Process _parentProcess;
        private readonly SupervisorHistoryMonitor _historyMonitor;
        private readonly SupervisorLicenceMonitor _licenceMonitor;
        private readonly TaskManager _driverTaskManager;
        private Task _applicationLoop;
        private volatile bool _stopped;
    }
}
