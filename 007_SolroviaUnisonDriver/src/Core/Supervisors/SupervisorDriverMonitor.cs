using Autofac;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Driver.Core.Drivers;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;

namespace Solrovia.Unison.Driver.Core.Supervisors
{
    using Node = Solrovia.Unison.Model.Entities.Node;
    using TaskManager = Solrovia.Unison.Common.Tasks.TaskManager;
    /// <summary>
    /// This class examines the changes in the history table, 
    /// then creates or kills DriverMonitorTasks as needed.
    ///
    /// It also does periodic pings to active drivers to let them
    /// know that they are being monitored.
    /// </summary>
    internal partial class SupervisorDriverMonitor
    {
        private const int MinMinimumThreads = 4;
        private const int MaxMinimumThreads = 1000;
        private const int ThreadsPerRootNode = 10;
        private int _lastActiveCount = 0;

        private readonly string[] _driverRelatedTables = { "Device", "Node", "DeviceFailover" };
        private readonly ILifetimeScope _container;
        private readonly Dictionary<int, Tuple<ILifetimeScope, DriverMonitorTask>> _driverTasks = new Dictionary<int, Tuple<ILifetimeScope, DriverMonitorTask>>();
        private readonly ISupervisorContextInfo _supervisorInfo;
        private readonly IUnisonDataContextFactory _dataContextFactory;
        private readonly Guid _deviceTypeId;
        private readonly int _serverPk;
        private TaskManager _driverTaskManager;
        private DateTime _nextPingTime = DateTime.MinValue;
        private DateTime _nextActiveNodeCheckTime = DateTime.MinValue;

        public SupervisorDriverMonitor(ILifetimeScope container, IUnisonDataContextFactory dbFactory, TaskManager launcher, ISupervisorContextInfo driverDetails)
        {
            _container = container;
            _dataContextFactory = dbFactory;
            _deviceTypeId = driverDetails.DriverTypeId;
            _serverPk = driverDetails.ServerPk;
            _supervisorInfo = driverDetails;
            _driverTaskManager = launcher;
        }

        public void Reset()
        {
            // Remove any active nodes on reset, they will get put back on checkroot nodes
            _driverTasks.ToList().ForEach(kvp => StopMonitoringDriver(kvp.Key));
            // Resets the recorded count so a later non-zero count always reapplies the minimum;
            // the pool minimum itself is left as it was, since the early return fires when the
            // count is already zero.
            UpdateMinimumThreadCount(0);
            _nextPingTime = DateTime.MinValue;
        }

        public void CheckRootNodes(List<TableVersionInfo> changes)
        {
            UpdateDriverTasks(changes);
            CheckAndPingActiveDrivers();
        }

        public void FeedChanges(List<TableVersionInfo> changes)
        {
            foreach (var kvp in _driverTasks)
            {
                kvp.Value.Item2.Notify(changes);
            }
        }

        /// <summary>
        /// Updates the driver tasks, as well as checking that its minimum thread count
        /// is appropriate.
        /// </summary>
        /// <param name="changes">List of what tables have changes, and what the IDs/version were for their changed records.</param>
        private void UpdateDriverTasks(IEnumerable<TableVersionInfo> changes)
        {
            // Check if there are any changes that might affect the driver status, or check the driver anyway after a timer has elapsed
            bool isDriverRelatedTableWasModified = changes.Any(c => _driverRelatedTables.Contains(c.TableName));
            // _nextActiveNodeCheckTime starts at MinValue, so the first call always runs the
            // check.
            if (!isDriverRelatedTableWasModified && DateTime.UtcNow <= _nextActiveNodeCheckTime)
                return;

            // Check if we have any failovers that we need to do checkroots on
            CheckInitRootNodes();

            var activeRootNodes = LocateActiveRootNodes();
            UpdateMinimumThreadCount(activeRootNodes.Count);

            // Handle any new root nodes
            activeRootNodes.ForEach(MonitorDriver);

            // Handle any root nodes that are no longer active
            _driverTasks.Where(dt => activeRootNodes.All(ad => ad.RootNodePk != dt.Key))
                .ToList()
                .ForEach(kvp => StopMonitoringDriver(kvp.Key));
            // Set only after a full pass, so a throw above leaves the old time and the next call
            // checks again. Without table changes the check runs at most once a minute.
            _nextActiveNodeCheckTime = DateTime.UtcNow.AddMinutes(1);
        }

        /// <summary>
        /// Keeps the worker thread minimum at ten per active root node, clamped to 4..1000; e.g. 3
        /// nodes give 30, 0 nodes give 4 and 150 nodes give 1000. The completion port minimum is
        /// kept as it was.
        /// </summary>
        private void UpdateMinimumThreadCount(int newRootNodeCount)
        {
            // Skips the ThreadPool calls when the node count has not changed since the last
            // update.
            if (newRootNodeCount == _lastActiveCount)
                return;

            int workerThreads, completionPortThreads;
            ThreadPool.GetMinThreads(out workerThreads, out completionPortThreads);

            var newMinimumThreads = Math.Min(MaxMinimumThreads, newRootNodeCount * ThreadsPerRootNode);
            newMinimumThreads = Math.Max(MinMinimumThreads, newMinimumThreads);

            ThreadPool.SetMinThreads(newMinimumThreads, completionPortThreads);
            _lastActiveCount = newRootNodeCount;
        }

        private void MonitorDriver(DriverContextInfo info)
        {
            // Already monitored root nodes are skipped, so calling this for every active node only
            // starts tasks for new ones.
            if (_driverTasks.ContainsKey(info.RootNodePk))
                return;

            // Each driver gets its own child scope holding its DriverContextInfo; the scope is
            // kept with the task so StopMonitoringDriver can dispose both together.
            var driverScope = _container.BeginLifetimeScope(cb => cb.RegisterInstance(info).As<IDriverContextInfo>());
            var driverMonitor = driverScope.Resolve<DriverMonitorTask>();
            driverMonitor.SetFailoverMode();
            _driverTaskManager.RegisterTask(driverMonitor);
            _driverTasks.Add(info.RootNodePk, new Tuple<ILifetimeScope, DriverMonitorTask>(driverScope, driverMonitor));

            // Ping the driver immediately.
            try
            {
                ForcePingDriver(driverMonitor.DriverPk);
            }
            catch (SqlException ex)
            {
                Common.Logger.SupervisorLog.Warning(ex.Message);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException if the root node is not monitored; callers pass only keys
        /// taken from _driverTasks.
        /// </summary>
        private void StopMonitoringDriver(int driverRootPk)
        {
            var driverTask = _driverTasks[driverRootPk];
            _driverTasks.Remove(driverRootPk);
            _driverTaskManager.RemoveTask(driverTask.Item2);
            driverTask.Item1.Dispose();
        }

        private void CheckAndPingActiveDrivers()
        {
            if (DateTime.UtcNow < _nextPingTime)
                return;

            try
            {
                foreach (var driverTask in _driverTasks.Values)
                {
                    ForcePingDriver(driverTask.Item2.DriverPk);
                }
                // Moved forward only when every ping succeeds, so after a SqlException all drivers
                // are pinged again on the next call.
                _nextPingTime = DateTime.UtcNow.AddMinutes(1);
            }
            catch (SqlException ex)
            {
                Common.Logger.SupervisorLog.Warning(ex.Message);
            }
        }

        private void ForcePingDriver(int driverPk)
        {
            using (IUnisonDataContext dc = _dataContextFactory.NewContext())
            {
                dc.PingDriver(_serverPk, driverPk);
            }
        }

        private DriverContextInfo MakeRootNodeDriverContextInfo(Node n) => new DriverContextInfo(_supervisorInfo, n);
    }
}
