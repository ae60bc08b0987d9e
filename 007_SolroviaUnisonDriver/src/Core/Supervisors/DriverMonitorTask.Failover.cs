using System;
using System.Linq;

namespace Solrovia.Unison.Driver.Core.Supervisors
{
    internal partial class DriverMonitorTask
    {
        /// <summary>
        /// A driver runs in failover mode on every server that is not the primary for its device:
        /// the server of its enabled failover entry with the lowest priority.
        /// </summary>
        public void SetFailoverMode()
        {
            IsInFailoverMode = IsFailoverServer();
        }

        /// <summary>
        /// Requests a restart when the failover mode has changed since the driver started.
        /// </summary>
        public void CheckFailoverMode()
        {
            if (IsFailoverServer() != IsInFailoverMode)
                RestartRequested(this, EventArgs.Empty);
        }

        private bool IsFailoverServer()
        {
            using (var dc = _dataContextFactory.NewContext())
            {
                var primary = dc.DeviceFailovers
                    .Where(df => df.Device_fk == _driverContextInfo.DriverPk && df.Enabled && !df.IsDeleted)
                    .OrderBy(df => df.Priority)
                    .FirstOrDefault();
                return primary == null || primary.DeviceServer_fk != _driverContextInfo.ServerPk;
            }
        }
    }
}
