using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.Core.Licensing;
using Solrovia.Unison.Model.Interfaces;
using System;

namespace Solrovia.Unison.Driver.Core.Supervisors
{
    internal class SupervisorLicenceMonitor
    {
        /// <summary>
        /// Monitors If the driver is Licenced
        /// </summary>
        private readonly LicenceChecker _licenceChecker;

        /// <summary>
        /// The internal licence state, used to update
        /// Drivers when the licencing state changes.
        /// </summary>
        private bool _weAreLicenced;

        /// <summary>
        /// Holds when the next time we should re-validate
        /// the licence state.
        /// </summary>
        private DateTime _nextLicenceCheckTime;

        public SupervisorLicenceMonitor(IUnisonDataContextFactory dbFactory, Guid deviceTypeId, int serverPk)
        {
            // Starts as licensed so the first failed check logs the error, not the "still invalid"
            // warning.
            _weAreLicenced = true;
            // Drivers that are not normal have their first check set to MaxValue, so it never runs
            // and they stay licensed. Normal drivers check on the first call.
            _nextLicenceCheckTime = DeviceTypeIds.IsNormalDriver(deviceTypeId) ? DateTime.MinValue : DateTime.MaxValue;
            _licenceChecker = new LicenceChecker(dbFactory, SupervisorLog.Channel, deviceTypeId, serverPk);
        }

        public bool IsLicenceValid()
        {
            if (IsLicenceCheckNeeded())
                ProcessLicenceCheck();

            if (_weAreLicenced == false)
                return false;

            return true;
        }

        private bool IsLicenceCheckNeeded()
        {
            return DateTime.UtcNow > _nextLicenceCheckTime;
        }

        private void ProcessLicenceCheck()
        {
            // Rechecks an hour after a valid result and 60 seconds after an invalid one, until it
            // passes.
            if (_licenceChecker.IsLicenseValid(out string message))
            {
                // Logged only when moving from invalid to valid, not on each hourly success.
                if (!_weAreLicenced)
                    SupervisorLog.Info("Licence Check Succeeded - Bringing driver back online.");

                _weAreLicenced = true;
                _nextLicenceCheckTime = DateTime.UtcNow.AddSeconds(3600);
                return;
            }

            if (_weAreLicenced)
            {
                SupervisorLog.Error($"Licence Check Failed - {message} Terminating any active root nodes and checking again in {60} seconds");
            }
            else
            {
                SupervisorLog.Warning($"Licence Check Failed - {message} Licence is still invalid, checking again in {60} seconds");
            }

            _nextLicenceCheckTime = DateTime.UtcNow.AddSeconds(60); // Licence is not valid, but check again in 60 seconds anyway
            _weAreLicenced = false;
        }
    }
}
