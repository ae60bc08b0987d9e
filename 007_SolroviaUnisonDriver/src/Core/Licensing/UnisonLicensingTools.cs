/*
 * Reads the license stored as a "License" resource of the reserved device's type, and checks it
 * against the current installation. The checks cover computer signature, verified status, node
 * limits per group, minimum product version and enabled drivers. Developer licenses get a separate
 * check of signature, version prefix and expiry. Checks fail by throwing specific exceptions.
 * Helpers also report whether existing nodes fall into a node type group and which drivers have
 * devices in a group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Solrovia.Licensing;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Versioning;
using Solrovia.Unison.Driver.Properties;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Core.Licensing
{
	using Version = System.Version;
	/// <summary>
	///     Unison Licensing related functionalities.
	/// </summary>
	public static class UnisonLicensingTools
	{
		private const string LicenseResourceName = "License";

		public static License GetCurrentLicense(this IUnisonDataContext dbContext)
		{
			// With no reserved device a null device type is passed, and any failure while reading
			// the resource yields a Demo license.
			return GetLicenseResourceForDriver(dbContext, dbContext.Devices.GetReservedDevice(dbContext)?.DeviceType);
		}

		public static void ValidateLicenseLimitsAndComputerSign(this IUnisonDataContext dbContext, Guid deviceTypeId)
		{
			// The computer signature is checked before the limits, and ValidateLicenseLimits reads
			// the current license again because none is passed on.
			var license = GetCurrentLicense(dbContext);
			if (!license.IsComputerLicensed())
			{
				throw new InvalidComputerSignautureException(LicensingTools.GetComputerSignature());
			}

			ValidateLicenseLimits(dbContext, deviceTypeId);
		}

		public static void ValidateDeveloperLicense(this IUnisonDataContext dbContext, License license)
		{
			// Non-developer licenses pass without any check.
			if (license.Type != LicenseType.Developer) return;

			var time = dbContext.FnGetUtcNow();
			string localComputerSignature = LicensingTools.GetComputerSignature();
			if (license.ServerIDs.All(id => id.SignatureString != localComputerSignature))
			{
				throw new DeveloperLicenseException(Resources.ErrorSignatureNotInDeveloperLicense);
			}

			//validate the version
			if (string.IsNullOrEmpty(license.ProductVersion) ||
			    !UnisonVersion.Current.Label.StartsWith(license.ProductVersion))
			{
				// A ProductVersion of "*", surrounding spaces allowed, matches any version. For
				// example, label "5.3.1" passes with "5.3" or " * ", but fails with "5.4" or a
				// null value.
				if (license.ProductVersion?.Trim() != "*")
				{
					throw new DeveloperLicenseException(string.Format(
						Resources.LicenseError_Version,
						UnisonVersion.Current.Label,
						license.ProductVersion));
				}
			}

			//if expired
			if (license.LicenseValidUntilUtc.HasValue && time > license.LicenseValidUntilUtc.Value)
			{
				throw new DeveloperLicenseException(string.Format(Resources.ErrorDPMDeveloperLicenseExpired,
					license.LicenseValidUntilUtc));
			}
		}

		public static bool IsAnyNodeOffensive(this IUnisonDataContext dbContext, Guid driverId,
			NodeTypeGroup nodeTypeGroup)
		{
			// The first query runs in the database. The group membership test runs in memory after
			// ToList, because it matches against the in-memory NodeTypes collection.
			var nodes = dbContext.Nodes
				.Where(n => n.NodeType.DeviceType.DeviceTypeID == driverId)
				.ToList()
				.Where(n => nodeTypeGroup.NodeTypes.Any(sid => sid.NodeTypeID == n.NodeType.NodeTypeId
				                                               && sid.DeviceTypeID == driverId)
				            && !n.IsDeleted)
				.ToList();

			var offensiveNodeTypeIds = nodes.Select(n => n.NodeType.NodeTypeId).Distinct().ToList();

			// This query does not filter on IsDeleted, so it matches every node of the driver
			// whose type is among the collected ids.
			if (dbContext.Nodes.Any(n => n.NodeType.DeviceType.DeviceTypeID == driverId
			                             && offensiveNodeTypeIds.Contains(n.NodeType.NodeTypeId)))
			{
				//the new limits are less than the current installation
				return true;
			}

			return false;
		}

		public static List<Guid> GetOffendingDrivers(this IUnisonDataContext dbContext, NodeTypeGroup exceptionNodeTypeGroup)
		{
			var offendingDriversGuids = new List<Guid>();
			var devicesList = dbContext.Devices.Include(d => d.DeviceType).Where(d => !d.IsDeleted).ToList();
			foreach (var nodeTypeSid in exceptionNodeTypeGroup.NodeTypes)
			{
				// A driver id is added once for each non-deleted device of that type and each
				// matching group entry, so the list can contain duplicates.
				offendingDriversGuids.AddRange(devicesList.Where(d => d.DeviceType.DeviceTypeID == nodeTypeSid.DeviceTypeID)
					.Select(d => d.DeviceType.DeviceTypeID)
					.ToList());
			}

			return offendingDriversGuids;
		}

		private static License GetLicenseResourceForDriver(IUnisonDataContext dbContext, DeviceType deviceType)
		{
			byte[] licenseData = null;
			try
			{
				licenseData = dbContext.DeviceTypeResources.GetDeviceTypeResourceAsData(deviceType, LicenseResourceName,
					dbContext);
			}
			catch (Exception)
			{
			}

			// Resource bytes are decoded as UTF-8 text before parsing.
			return licenseData == null
				? new License(LicenseType.Demo)
				: LicensingTools.ReadLicense(System.Text.Encoding.UTF8.GetString(licenseData));
		}

		private static void ValidateLicenseLimits(IUnisonDataContext dbContext, Guid deviceTypeId,
			License currentLicense = null)
		{
			if (currentLicense == null) currentLicense = GetCurrentLicense(dbContext);

			// checking license signatures
			if (currentLicense.Status != LicenseStatus.Verified)
			{
				throw new LicenseFileNotVerifiedException();
			}

			// now check the limits
			foreach (var nodeTypeGrp in currentLicense.NodeLimits)
			{
				int existingNodes = 0;
				foreach (var nodeTypeSid in nodeTypeGrp.NodeTypes)
				{
					existingNodes += dbContext.Nodes
						.Where(n => n.Device.DeviceType.DeviceTypeID == nodeTypeSid.DeviceTypeID
						            && n.NodeType.NodeTypeId == nodeTypeSid.NodeTypeID
						            && n.IsDeleted == false)
						.Count();
				}

				// A count equal to the limit is allowed. For example, limit 10 with 10 nodes
				// passes and 11 throws.
				if (existingNodes > nodeTypeGrp.NodeLimit)
				{
					throw new NodeLimitExceededException(existingNodes, nodeTypeGrp);
				}
			}

			// The license version is a minimum that must be at least the installation's
			// major.minor. For installation 5.3.2, license "5.3" or "6.0" passes and "5.2" throws.
			// A missing installation version or an unparsable license version also throws.
			bool validVersion = false;
			if (UnisonVersion.Current.Version != null &&
			    Version.TryParse(currentLicense.ProductVersion, out Version licenseMinProductVersion))
			{
				var installationMinVersion = new Version(UnisonVersion.Current.Version.Major,
					UnisonVersion.Current.Version.Minor);
				switch (licenseMinProductVersion.CompareTo(installationMinVersion))
				{
					case 0:
					case 1:
						validVersion = true;
						break;

					case -1:
						validVersion = false;
						break;
				}
			}

			if (!validVersion)
			{
				throw new InvalidLicenseVersionException(UnisonVersion.Current.Label, currentLicense.ProductVersion);
			}

			ValidateEnabledDevices(dbContext, currentLicense, deviceTypeId);
		}

		private static void ValidateEnabledDevices(IUnisonDataContext dbContext, License currentLicense,
			Guid driverId)
		{
			// A null EnabledDeviceTypes list means no driver restriction.
			if (currentLicense.EnabledDeviceTypes == null)
				return;

			if (driverId == DeviceTypeIds.ReservedDeviceTypeId) //this is the whole system
			{
				// For the reserved id, every non-deleted Normal driver with at least one enabled,
				// non-deleted device must be licensed.
				var driversList = dbContext.DeviceTypes
					.Where(dt => !dt.IsDeleted && dt.TypeClass == (int)DeviceTypeClass.Normal &&
					             dt.Devices.Any(d => !d.IsDeleted && d.Enabled));
				foreach (var driver in driversList.Select(dt => new { dt.DeviceTypeID, dt.Name }))
				{
					ValidateDriverLicense(currentLicense, driver.DeviceTypeID, driver.Name);
				}
			}
			else
			{
				var driverType = dbContext.DeviceTypes.FirstOrDefault(d => d.DeviceTypeID == driverId && d.IsDeleted == false);
				// An unknown or deleted driver id throws ArgumentException.
				if (driverType == null)
				{
					throw new ArgumentException(nameof(driverId));
				}

				ValidateDriverLicense(currentLicense, driverId, driverType.Name);
			}
		}

		private static void ValidateDriverLicense(License license, Guid driverId, string driverName)
		{
			if (license == null)
				throw new ArgumentNullException(nameof(license));
			// With an empty EnabledDeviceTypes list, All returns true, so every driver is reported
			// as unlicensed.
			var driverType = license.EnabledDeviceTypes.All(edt => edt.DeviceTypeID != driverId);
			if (driverType)
			{
				throw new DriverUnlicensedException(driverId, driverName);
			}
		}
	}
}
