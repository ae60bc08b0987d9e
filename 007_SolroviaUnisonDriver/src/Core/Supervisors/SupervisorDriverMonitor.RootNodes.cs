using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Driver.Core.Drivers;
using Solrovia.Unison.Driver.Core.Licensing;

namespace Solrovia.Unison.Driver.Core.Supervisors
{
    internal partial class SupervisorDriverMonitor
    {
        /// <summary>
        /// The root nodes of this driver type's devices that the database lists as active on this
        /// server.
        /// </summary>
        private List<DriverContextInfo> LocateActiveRootNodes()
        {
            using (var dc = _dataContextFactory.NewContext())
            {
                var deviceType = dc.DeviceTypes.GetDeviceTypeByID(_deviceTypeId);
                if (deviceType == null)
                    return new List<DriverContextInfo>();

                // Each tuple is (device type pk, device pk, root node pk).
                var rootNodePks = dc.GetActiveDevices(_serverPk, deviceType.Pk).Select(d => d.Item3).ToList();
                return dc.Nodes.Where(n => rootNodePks.Contains(n.Pk) && !n.IsDeleted).ToList()
                    .Select(MakeRootNodeDriverContextInfo)
                    .ToList();
            }
        }

        /// <summary>
        /// Restarts each monitored driver whose failover mode no longer matches the database, so
        /// it comes back up in the right mode.
        /// </summary>
        private void CheckInitRootNodes()
        {
            foreach (var driverTask in _driverTasks.Values)
            {
                driverTask.Item2.CheckFailoverMode();
            }
        }
    }
}
