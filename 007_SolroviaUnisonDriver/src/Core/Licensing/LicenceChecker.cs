// Ignore Spelling: db
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Driver.Properties;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Model = Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Core.Licensing
{
    /// <summary>
    /// Decides whether this driver may run on this server: a developer license is checked alone;
    /// otherwise the standard license limits are tried first, and the stored grace period decides
    /// when they fail. Grace path failures mark the driver's nodes with an internal error status.
    /// </summary>
    internal class LicenceChecker
    {
        public const int HealthyCheckInterval = 3600;
        public const int InvalidCheckInterval = 60;

        private readonly IUnisonDataContextFactory dbContextFactory;
        private readonly ILogChannel log;
        private readonly Guid driverTypeId;
        private readonly int serverPk;
        /// <summary>
        /// Cache of the internal error event's primary key; filled only after a successful lookup,
        /// so a missing event is looked up again on every call.
        /// </summary>
        private int? _internalStatusPk = null;

        public LicenceChecker(IUnisonDataContextFactory dbContextFactory, ILogChannel log, System.Guid driverTypeId, int serverPk)
        {
            this.dbContextFactory = dbContextFactory;
            this.log = log;
            this.driverTypeId = driverTypeId;
            this.serverPk = serverPk;
        }

        public bool IsLicenseValid(out string errorMessage)
        {
            // A new context per call, disposed when the check ends.
            using (var dbContext = dbContextFactory.NewContext())
            {
                var computerSignature = Solrovia.Licensing.LicensingTools.GetComputerSignature();
                var license = dbContext.GetCurrentLicense();

                // A developer license skips both the standard check and the grace period.
                if (license.Type == Solrovia.Licensing.LicenseType.Developer)
                {
                    return ValidateDeveloperLicense(dbContext, license, out errorMessage);
                }
                if (ValidateStandardLicence(dbContext, serverPk, out errorMessage))
                {
                    return true;
                }

                // Reached only when the standard check fails; errorMessage keeps that check's
                // message even when the grace period makes this return true.
                return ValidateGracePeriod(dbContext, computerSignature);
            }
        }

        /// <summary>
        /// Any exception fails the developer check with that exception's message; a
        /// DeveloperLicenseException gets the same handling as any other.
        /// </summary>
        private bool ValidateDeveloperLicense(IUnisonDataContext dbContext, Solrovia.Licensing.License license, out string errorMessage)
        {
            try
            {
                dbContext.ValidateDeveloperLicense(license);
                errorMessage = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                if (ex is DeveloperLicenseException e)
                {
                    errorMessage = e.Message;
                    return false;
                }

                errorMessage = ex.Message;
                return false;
            }
        }

        private bool ValidateStandardLicence(IUnisonDataContext dbContext, int serverPk, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                // True only when this call does not throw; every other outcome depends on the
                // exception type.
                dbContext.ValidateLicenseLimitsAndComputerSign(driverTypeId);
                return true;
            }
            catch (NodeLimitExceededException ex)
            {

                // An offending node of this driver type fails the check with the exception
                // message.
                if (dbContext.IsAnyNodeOffensive(driverTypeId, ex.OffenceNodeGroup))
                {
                    log.Error($"Invalid license (Node limit exceeded) - {ex.Message}");
                    errorMessage = ex.Message;
                    return false;
                }

                // Otherwise the limit was exceeded by other driver types. That is tolerated unless
                // one of their devices is served by this server; then false comes back with an
                // empty errorMessage, and the helper logs the device.
                var offendingDriverGuids = dbContext.GetOffendingDrivers(ex.OffenceNodeGroup);
                if (!IsOtherDeviceOnSameServerOffending(dbContext, serverPk, offendingDriverGuids))
                {
                    return true;
                }

                return false;
            }
            catch (DriverUnlicensedException ex)
            {
                log.Error($"Invalid license (Driver not licensed) - {ex.Message}");
                errorMessage = ex.Message;
                return false;
            }
            catch (Exception ex)
            {
                // Any other failure also falls through to the grace period in IsLicenseValid.
                log.Error($"Invalid license - {ex.Message}");
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// True when a non-deleted device of an offending type has a dated failover ping from this
        /// server's node. Example: with Node_fk 12 and pings from nodes 12 and 14 the answer is
        /// true; with only node 14 it is false.
        /// </summary>
        private bool IsOtherDeviceOnSameServerOffending(IUnisonDataContext dbContext, int serverPk, List<Guid> offendingDriverGuids)
        {
            try
            {
                // Every non-deleted device is loaded first; the guid filter then runs in memory.
                var devices = dbContext.Devices
                   .Include(d => d.DeviceType)
                   .Where(d => !d.IsDeleted)
                   .ToList()
                   .Where(d => offendingDriverGuids.Contains(d.DeviceType.DeviceTypeID))
                   .ToList();

                // When no DeviceServers row has serverPk, the loop checks nothing and the result
                // is false.
                var currentServerNodePk = dbContext.DeviceServers.FirstOrDefault(ds => ds.Pk == serverPk);
                foreach (var device in devices)
                {
                    if (currentServerNodePk != null)
                    {
                        if (dbContext.GetFailoverPings(device.Pk)
                        .Where(r => r.LastPing.HasValue && r.LastPing.Value.Year != 2000)
                        .ToList()
                        .Any(r => r.ServerNodePk == currentServerNodePk.Node_fk))
                        {
                            log.Error($"Device [{device.DeviceType.Name}] on the same server failed the license check!");
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                // Any failure counts as offending, so the standard check fails and the grace
                // period decides.
                var offendingDevices = (offendingDriverGuids != null) ? string.Join(",", offendingDriverGuids) : string.Empty;

                log.Error($"Exception was caught when checking IsOtherDeviceOnSameServerOffending. Offending deviceType guids: {offendingDevices}. Exception: {ex}");
                return true;
            }
        }

        /// <summary>
        /// Reads the grace record without saving it, so the hours left are not changed here. A null
        /// load or fewer than one hour marks the driver's nodes; an exception while reading the
        /// hours returns false without marking them.
        /// </summary>
        private bool ValidateGracePeriod(IUnisonDataContext dbContext, string computerSignature)
        {
            var graceStatus = GraceStatus.LoadGraceStatus(dbContext);
            if (graceStatus == null)
            {
                ToggleInternalErrorForDevices(dbContext, Resources.ErrorLoadingGracePeriod);
                log.Error($"Unable to load current grace period from database.");
                return false;
            }

            try
            {
                var currentHoursLeft = graceStatus.GetHoursLeft(dbContext, computerSignature);
                log.Warning($"License grace period: {currentHoursLeft} hours left");
                // GetHoursLeft yields 0 for an instance without Version, which lands here as
                // expired.
                if (currentHoursLeft < 1)
                {
                    ToggleInternalErrorForDevices(dbContext, Resources.GracePeriodExpired);
                    log.Error($"Licence grace period expired");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                log.Error("Failed to validate grace status due to exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Covers each non-deleted node that has a parent and whose device is of this driver type.
        /// Each gets the internal error status set to 1 with the message, then set back to 0 with
        /// no message.
        /// </summary>
        private void ToggleInternalErrorForDevices(IUnisonDataContext db, string message)
        {
            // Make this driver server type internal error for all devices        
            foreach (var nodePk in db.Nodes.Where(n => n.ParentNode != null && n.Device.DeviceType.DeviceTypeID == this.driverTypeId && n.IsDeleted == false).Select(n => n.Pk).ToList())
            {
                // GetInternalErrorStatusPk is called for every write but hits the cache after its
                // first success; a result of 0 is passed on as the status.
                db.SetNodeStatusValue(nodePk, GetInternalErrorStatusPk(db), 1, message, string.Empty, DateTime.UtcNow, null, false);
                db.SetNodeStatusValue(nodePk, GetInternalErrorStatusPk(db), 0, string.Empty, string.Empty, DateTime.UtcNow, null, false);
            }
        }

        /// <summary>
        /// Resolves the InternalError event id from the reserved driver schema and finds the
        /// matching event of the reserved device type; returns 0 when no such event exists.
        /// </summary>
        private int GetInternalErrorStatusPk(IUnisonDataContext db)
        {
            if (_internalStatusPk.HasValue)
            {
                return _internalStatusPk.Value;
            }

            var internalErrorEventId = ReservedDriver.DriverSchema.StatusRepository.GetStatusDecoration<GlobalNodeStatuses>(s => s.InternalError).EventId;
            var internalErrorEvent = db.Events.FirstOrDefault(e => e.DeviceType.DeviceTypeID == DeviceTypeIds.ReservedDeviceTypeId && e.EventId == internalErrorEventId);
            if (internalErrorEvent != null)
            {
                _internalStatusPk = internalErrorEvent.Pk;
                return internalErrorEvent.Pk;
            }
            return 0;
        }
    }

    /// <summary>
    /// Base type for the licensing exceptions below, so callers can catch them as one group.
    /// </summary>
    public class UnisonLicenseException : Solrovia.Unison.Exceptions.UnisonException
    {
        public UnisonLicenseException() : base()
        {

        }

        public UnisonLicenseException(string message, Exception inner = null) : base(message, inner)
        {

        }
    }

    /// <summary>
    /// Carries the driver id and name; the message is formatted from the name.
    /// </summary>
    public class DriverUnlicensedException : UnisonLicenseException
    {
        public Guid DriverId { get; }
        public string DriverName { get; }
        public DriverUnlicensedException(Guid driverId, string driverName, Exception inner = null) :
            base(string.Format(Resources.LicenseError_EnabledDeviceType, driverName), inner)
        {
            this.DriverId = driverId;
            this.DriverName = driverName;
        }
    }

    /// <summary>
    /// ValidateStandardLicence reads OffenceNodeGroup to find offending nodes and drivers; the
    /// message shows the count, the group name and its NodeLimit.
    /// </summary>
    public class NodeLimitExceededException : UnisonLicenseException
    {
        public int NodeTypeCount { get; }
        public Solrovia.Licensing.NodeTypeGroup OffenceNodeGroup { get; }

        public NodeLimitExceededException(int nodeTypeCount, Solrovia.Licensing.NodeTypeGroup offenceNodeGroup, Exception inner = null) :
            base(string.Format(Resources.LicenseError_NodeLimit, nodeTypeCount, offenceNodeGroup.GetName(), offenceNodeGroup.NodeLimit), inner)
        {
            NodeTypeCount = nodeTypeCount;
            OffenceNodeGroup = offenceNodeGroup;
        }
    }

    public class DeveloperLicenseException : UnisonLicenseException
    {
        public DeveloperLicenseException(string message, Exception inner = null) : base(message, inner)
        {

        }
    }

    public class LicenseFileNotVerifiedException : UnisonLicenseException
    {
        /// <summary>
        /// A null message falls back to the default not-verified resource text.
        /// </summary>
        public LicenseFileNotVerifiedException(string message = null, Exception inner = null) :
            base(message ?? Resources.LicenseError_NotVerified, inner)
        {

        }
    }

    public class InvalidLicenseVersionException : UnisonLicenseException
    {
        public InvalidLicenseVersionException(string currentUnisonVersion, string licensedUnisonVersion, Exception inner = null) :
            base(string.Format(Resources.LicenseError_Version, currentUnisonVersion, licensedUnisonVersion), inner)
        {

        }
    }

    public class InvalidComputerSignautureException : UnisonLicenseException
    {
        public InvalidComputerSignautureException(string computerSignature, Exception inner = null) :
            base(string.Format(Resources.LicenseError_ComputerSign, computerSignature), inner)
        {

        }
    }
}
