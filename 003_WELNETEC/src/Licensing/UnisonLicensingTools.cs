/*
 * Reads, caches, saves and checks a signed licence stored as a resource of the reserved device's
 * type, and keeps a per-server grace period running while checks fail. All methods share one
 * static cached License: GetLicense fills it, SaveLicense and ClearLicenseCache empty it, and
 * UnlicensedRunningDevicesQuery overwrites it with whatever licence it is given.
 * ValidateLicenseLimits reports each failure by throwing, and ValidateStandardLicence turns those
 * exceptions into a pass or fail per device type. UpdateGraceStatus loads the grace state, maps
 * each driver server to the device types whose latest failover ping points at it, validates each
 * type, deducts elapsed grace hours and saves the state back.
 */
using Microsoft.Extensions.Logging;

using WELNETEC.DataAccessLayer;

using Solrovia;
using Solrovia.Licensing;
using Solrovia.Unison.Abstractions.Enums;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WELNETEC.Licensing
{
    /// <summary>
    /// Utilities for licensing
    /// </summary>
    public static class UnisonLicensingTools
    {
	    #region Class constants

		/// <summary>
		/// Resource name used both to read and to write the licence bytes on the reserved device's
		/// type, so SaveLicense and ReadLicenseFromDatabase must agree on it.
		/// </summary>
		private const string LicenseResourceName = "License";

        #endregion

		/// <summary>
		/// Null means the licence has not been loaded yet. Every reader goes through this one
		/// field, so a licence passed to UnlicensedRunningDevicesQuery also becomes what GetLicense
		/// returns until the cache is cleared.
		/// </summary>
		private static Solrovia.Licensing.License _cachedLicense;
        #region Class functions
        /// <summary>
        /// Reads a license signed with the Build license key
        /// </summary>
        /// <param name="serializedLicense"></param>
        /// <returns></returns>
        public static Solrovia.Licensing.License ReadLicense( string serializedLicense )
        {
            try
            {
                // The signature is checked against the public key held in the assembly resources.
                // ValidateLicenseLimits later accepts only a licence whose Status is Verified, so
                // the result of this call decides whether any limit check can pass.
                return LicensingTools.ReadLicense( serializedLicense, WELNETEC.Properties.Resources.LicensePublicKey ); //Build Public Key
            }
            catch (Exception exception)
            {
                // Read failures become an Invalid licence carrying the error. ValidateLicenseLimits then
                // rejects it as not verified.
                return new Solrovia.Licensing.License() { Status = LicenseStatus.Invalid, InvalidStatusError = exception };
            }
        }

        /// <summary>
        /// Get the license, reading it from the database if it is not cached
	    /// </summary>
	    /// <param name="mainDb"></param>
	    /// <returns></returns>
	    public static Solrovia.Licensing.License GetLicense(WELNETEC4Main mainDb)
	    {
		    // Lazy load on first use. A Demo fallback returned when no resource exists is cached
		    // as well, so it stays in use until ClearLicenseCache or SaveLicense runs.
		    if (_cachedLicense == null)
		    {
				_cachedLicense = ReadLicenseFromDatabase(mainDb);
		    }

		    return _cachedLicense;
	    }

	    /// <summary>
	    /// Reads the stored licence bytes and parses them, falling back to a Demo licence when
	    /// nothing can be read.
	    /// </summary>
	    private static Solrovia.Licensing.License ReadLicenseFromDatabase(WELNETEC4Main mainDb)
        {
            byte[] licenseFileDta = null;
            // Fallback returned whenever the resource lookup throws or finds no data. It never
            // goes through signature checking.
            Solrovia.Licensing.License license =
                new Solrovia.Licensing.License( LicenseType.Demo ); //Init clean license file in case of error

            try
            {
                // The licence is stored against the reserved device's type, not against any
                // particular device. Either GetReservedDevice or the resource lookup may throw,
                // and both cases are caught below.
                licenseFileDta = mainDb.DeviceTypeResources.GetDeviceTypeResourceAsData( mainDb.Devices.GetReservedDevice().DeviceType, LicenseResourceName );
            }
            catch (Exception ex) // Catch any unexpected exceptions so that the framework will open
            {
                license.InvalidStatusError = ex; //so that the frame work won't crash on startup when there's no license!
            }

            // Null here covers both a missing resource and a failed lookup. In the failed case the
            // returned Demo licence carries the caught exception in InvalidStatusError.
            if (licenseFileDta == null)
                return license;

            // UTF-8 matches the encoding SaveLicense uses when it writes the resource, so the
            // round trip gives back the same text.
            var licenseStr = Encoding.UTF8.GetString( licenseFileDta );
            return ReadLicense( licenseStr );
        }

	    /// <summary>
	    /// Gets the facility name associated with the license
	    /// </summary>
	    /// <param name="mainDb"></param>
	    /// <returns></returns>
	    public static string GetFacilityName(WELNETEC4Main mainDb)
	    {
		    // GetLicense already performs the same null check, so this only routes the first call
		    // through it. With no stored licence the name comes from the Demo fallback.
		    if (_cachedLicense == null)
		    {
			    _cachedLicense = GetLicense(mainDb);
		    }

		    return _cachedLicense.FacilityName;
	    }

	    /// <summary>
	    /// The next GetLicense call reads the licence from the database again.
	    /// </summary>
	    public static void ClearLicenseCache()
	    {
		    _cachedLicense = null;
	    }

		/// <summary>
		/// Save the license to the database and reset the grace status
		/// </summary>
		/// <param name="mainDb"></param>
		/// <param name="signedLicenseFileAsXml"></param>
		public static void SaveLicense(WELNETEC4Main mainDb, string signedLicenseFileAsXml)
        {
            // Reserved device type that owns the licence resource, the same type
            // ReadLicenseFromDatabase reads from.
            DeviceType deviceType = mainDb.Devices.GetReservedDevice().DeviceType;

            // Save

            bool isDemoLic = GetLicense(mainDb).Type == LicenseType.Demo;

            // isDemoLic must be taken before this write because it describes the licence being
            // replaced. It comes from GetLicense, so it reflects the cached copy when one is
            // loaded.
            mainDb.DeviceTypeResources.SaveDeviceTypeResource( deviceType, LicenseResourceName, Encoding.UTF8.GetBytes( signedLicenseFileAsXml ) );

			// Now need to re-read license and set the grace status correctly

			Solrovia.Licensing.License license = ReadLicense(signedLicenseFileAsXml);
			// When the previous licence was Demo, only the grace entries for server IDs listed in
			// the new licence are reset. Otherwise ResetGraceStatusIfValidLicense handles every
			// server.
			if (isDemoLic)
			{
				license.ServerIDs.ForEach(id => GraceStatus.ResetServerGraceStatus(mainDb, id.SignatureString, false));
			}
			else // if license is valid we can just reset all stats otherwise their timers will be behind.
			{
				GraceStatus.ResetGraceStatusIfValidLicense(mainDb);
			}

			// One SubmitChanges commits the new licence resource and the grace changes together.
			// The cache is cleared only afterwards, so the next GetLicense reads the newly saved
			// licence instead of the one it replaced.
			mainDb.SubmitChanges();
            ClearLicenseCache();
        }

        /// <summary>
        /// Determines whether any active driver server in the system is in grace mode.
        /// </summary>
        /// <param name="mainDb"></param>
        /// <returns></returns>
        public static bool HasAnyActiveServerInGrace( WELNETEC4Main mainDb, GraceStatus status = null )
        {
            // Passing an already loaded status avoids a second database read. With null, the
            // current state is loaded here.
            if ( status == null )
            {
                status = GraceStatus.LoadGraceStatus( mainDb );
            }
            // Both flags must be set. A server entry in grace that is not the active one for its
            // device server does not count.
            return status.Servers.Any( pair => pair.Value.IsGraceActive && pair.Value.IsActiveServer );
        }

        /// <summary>
        /// Validates the license limits and enabled devices without validating the signature
        /// </summary>
        /// <param name="mainDb"></param>
        public static void ValidateLicenseLimits( WELNETEC4Main mainDb )
        {
            // Passing the reserved type makes ValidateEnabledDevices check every enabled normal
            // device type, not just one.
            DeviceType drvDt = mainDb.Devices.GetReservedDevice().DeviceType;
            ValidateLicenseLimits( mainDb, drvDt, true );
        }

        public static void ValidateLicenseLimits(WELNETEC4Main mainDb, Solrovia.Licensing.License license)
        {
            DeviceType drvDt = mainDb.Devices.GetReservedDevice().DeviceType;
            // Same as the overload above, but it validates the supplied licence and leaves the
            // cached one alone.
            ValidateLicenseLimits(mainDb, drvDt, true ,license);
        }


		/// <summary>
		/// Validate the license product version
		/// </summary>
		/// <param name="license"></param>
        public static bool ValidateLicenseProductVersion(Solrovia.Licensing.License license)
        {
            // Accepted when ProductVersion is empty, is a prefix of the running version tag, or is
            // "*" after trimming. Example: ProductVersion "4.2" against tag "4.2.7" passes through
            // StartsWith. Against tag "4.3.0" it fails unless the value is "*".
            return string.IsNullOrEmpty(license.ProductVersion) || GlobalTools.GetUnisonVersionTag().StartsWith(license.ProductVersion) || license.ProductVersion.Trim() == "*";
        }

        /// <summary>
        /// Only Developer licences are checked. Every other type returns without any check.
        /// </summary>
        public static void ValidateDeveloperLicense(WELNETEC4Main mainDb, Solrovia.Licensing.License license)
        {
            if (license.Type == LicenseType.Developer)
            {
                DateTime time = mainDb.FnGetUtcNow();
                string localComputerSignature = LicensingTools.GetComputerSignature();
                // The local machine's signature must appear in ServerIDs. An empty ServerIDs list
                // makes All return true, so the check throws.
                if (license.ServerIDs.All(id => id.SignatureString != localComputerSignature))
                {
                    throw new DeveloperLicenseException( Properties.Resources.ErrorSignatureNotInDeveloperLicense);
                }

                // A version mismatch is forgiven only by the "*" wildcard. Unlike
                // ValidateLicenseLimits, this check applies to every build and not just release
                // builds.
                if (string.IsNullOrEmpty(license.ProductVersion) || !GlobalTools.GetUnisonVersionTag().StartsWith(license.ProductVersion))
                {
                    if (license.ProductVersion.Trim() != "*")
                    {
                        throw new DeveloperLicenseException( string.Format(Properties.Resources.LicenseError_Version, GlobalTools.GetUnisonVersionTag(), license.ProductVersion) );
                    }
                }

                // A null expiry means the licence never expires. The comparison uses the
                // database's UTC time, not the local clock.
                if (license.LicenseValidUntilUtc != null)
                {
                    if (time > license.LicenseValidUntilUtc)
                    {
                        throw new DeveloperLicenseException(string.Format(Properties.Resources.ErrorDPMDeveloperLicenseExpired, license.LicenseValidUntilUtc) );
                    }
                }
            }
        }


        /// <summary>
        /// Checks run in a fixed order and the first failure throws: verification status, developer
        /// type, node limits per group, product version, then enabled device types. Callers that
        /// want a true or false result catch these exceptions, as ValidateStandardLicence does.
        /// </summary>
        public static void ValidateLicenseLimits(WELNETEC4Main mainDb, DeviceType deviceType, bool validateEnabledDevices, Solrovia.Licensing.License license = null)
        {
            license = license ?? GetLicense(mainDb);


            // First Validate that the license has been verified
            if (license.Status != LicenseStatus.Verified)
            {
                throw new LicenseException( Properties.Resources.LicenseError_NotVerified );
            }
            
            // Developer licences stop here with a dedicated exception. ValidateStandardLicence
            // treats that exception as a pass, so node limits and enabled devices are never
            // checked for them.
            if( license.Type == LicenseType.Developer )
            {
                throw new DeveloperLicenseDetectedException("Developer Licence - does not require licence check");
            }

            // Counts non-deleted nodes keyed by the device type of the node's device and by the
            // node type. Grouping runs in the database, and ToList comes before ToDictionary so
            // the tuple key is built in memory.
            Dictionary<(Guid devTcGuid, int ntKey), int> counts = mainDb.Nodes
                .Where(n=> !n.IsDeleted)
                .GroupBy(n => new
                {
                    DeviceTypeId = n.Device.DeviceType.DeviceTypeID,
                    NodeTypeId = n.NodeType.NodeTypeID
                })
                .Select(grp => new
                {
                    grp.Key.DeviceTypeId,
                    grp.Key.NodeTypeId,
                    Count = grp.Count()
                })
                .ToList()
                .ToDictionary(x => (x.DeviceTypeId, x.NodeTypeId), x => x.Count);

            // Groups are checked in licence order. The first group over its limit throws, and any
            // later groups are not checked.
            foreach (Solrovia.Licensing.NodeTypeGroup nodeTypeGroup in license.NodeLimits)
            {
                CheckNodeLimit(nodeTypeGroup, counts);
            }

            // A version mismatch, or a missing version, only throws on a release build. Other
            // builds pass this step whatever ProductVersion holds.
            if (string.IsNullOrEmpty(license.ProductVersion) || !GlobalTools.GetUnisonVersionTag().StartsWith(license.ProductVersion))
            {
                if (GlobalTools.IsUnisonReleaseVersion())
                {
                    // An empty ProductVersion gets the no-file message rather than the
                    // version-mismatch message.
                    if (string.IsNullOrEmpty(license.ProductVersion))
                    {
                        throw new LicenseException(string.Format(WELNETEC.Properties.Resources.LicenseError_NoFileFound, GlobalTools.GetUnisonVersionTag()));
                    }

                    throw new LicenseException(string.Format(WELNETEC.Properties.Resources.LicenseError_Version, GlobalTools.GetUnisonVersionTag(), license.ProductVersion));
                }
            }

            // Enabled-device checks are optional here. Every call in this class passes true.
            if (validateEnabledDevices)
            {
                ValidateEnabledDevices(mainDb, license, deviceType);
            }
        }

        /// <summary>
        /// Adds up the counts of every (device type, node type) pair the group lists. Pairs with no
        /// nodes count as zero. Example: the group lists A and B with counts 3 and 4 and a limit of
        /// 6, giving 7 &gt; 6, so it throws. A total equal to the limit passes. The thrown
        /// exception carries the group so ValidateStandardLicence can tell which drivers are to
        /// blame.
        /// </summary>
        private static void CheckNodeLimit(Solrovia.Licensing.NodeTypeGroup nodeTypeGroup, Dictionary<(Guid devTcGuid, int ntKey), int> counts)
        {
            int nodeTypeCount = 0;

            foreach (var nts in nodeTypeGroup.NodeTypes)
            {
                if (counts.TryGetValue((nts.DeviceTypeID, nts.NodeTypeID), out int c))
                    nodeTypeCount += c;
            }

            if (nodeTypeCount > nodeTypeGroup.NodeLimit)
            {
                throw new NodeLimitExceededException(string.Format(WELNETEC.Properties.Resources.LicenseError_NodeLimit, nodeTypeCount, nodeTypeGroup.GetName(), nodeTypeGroup.NodeLimit), nodeTypeGroup);
            }
        }

        /// <summary>
		/// Checks whether all of the enabled devices are licensed
		/// </summary>
		/// <param name="license"></param>
        public static void ValidateEnabledDevices(WELNETEC4Main mainDb, Solrovia.Licensing.License license )
        {
            // Uses the reserved type, so every enabled normal device type is checked.
            ValidateEnabledDevices( mainDb, license, mainDb.Devices.GetReservedDevice().DeviceType );
        }
        private static void ValidateEnabledDevices(WELNETEC4Main mainDb, Solrovia.Licensing.License license, DeviceType deviceType)
        {
			// A null EnabledDeviceTypes list places no restriction on device types. An empty list
			// makes every checked type fail.
			if( license.EnabledDeviceTypes != null )
			{
                // For the reserved type, all non-deleted Normal device types with at least one
                // non-deleted enabled device are checked. Any other type is checked alone.
                if (deviceType == mainDb.Devices.GetReservedDevice().DeviceType)
                {
                    var query = from dt in mainDb.DeviceTypes
                                where !dt.IsDeleted &&
                                        dt.TypeClass == DeviceTypeClass.Normal &&
                                        dt.Devices.Any(d => !d.IsDeleted && d.Enabled)
                                select new { dt.DeviceTypeID, dt.Name };
                    // The first unlicensed type throws, so the remaining types are not checked.
                    foreach (var dt in query)
                    {
                        ValidateEnabledDeviceType(license, dt.DeviceTypeID, dt.Name);
                    }
                }
                else
                {
                    ValidateEnabledDeviceType(license, deviceType.DeviceTypeID, deviceType.Name);
                }
            }
        }

        private static void ValidateEnabledDeviceType(Solrovia.Licensing.License license, Guid deviceTypeID, string deviceTypeName)
        {
            // Matching is by DeviceTypeID only. The name is used just for the error message.
            bool isEnabled = license.EnabledDeviceTypes.Any(edt => edt.DeviceTypeID == deviceTypeID);
            if (!isEnabled)
            {
                throw new DriverUnlicensedException(deviceTypeID, string.Format(WELNETEC.Properties.Resources.LicenseError_EnabledDeviceType, deviceTypeName));
            }
        }

        /// <summary>
        /// Checks the computer signature first, then the limits. Null and non-null signatures both
        /// go to IsComputerLicensed on the cached licence. A false result throws a plain Exception,
        /// which ValidateStandardLicence logs as a general licence failure.
        /// </summary>
        private static void ValidateLicenseLimitsAndComputerSign(WELNETEC4Main mainDb, DeviceType deviceType, string computerSignatureOfDriverServer)
        {

	        if( computerSignatureOfDriverServer == null )
	        {
		        if(!GetLicense(mainDb).IsComputerLicensed(null))
		        {
			        throw new Exception(Properties.Resources.LicenseError_ComputerSign);
		        }
	        }
	        else
	        {
		        if (!GetLicense(mainDb).IsComputerLicensed(computerSignatureOfDriverServer))
		        {
			        throw new Exception(Properties.Resources.LicenseError_ComputerSign);
		        }
	        }

	        // Reached only after the computer check passes. It validates against the cached
	        // licence and includes the enabled-device check.
	        ValidateLicenseLimits(mainDb, deviceType, true);
        }

	    
		/// <summary>
		/// Method used to get a list of all Devices that are currently running and do not have 
		/// a license entry for their DeviceType.
		/// </summary>
		/// <param name="license"></param>
		/// <returns></returns>
		public static List<Device> GetUnlicensedRunningDevices(WELNETEC4Main mainDb, Solrovia.Licensing.License license = null)
		{
            // Materialises the shared query. A licence passed here replaces the cached licence as
            // a side effect.
            return UnlicensedRunningDevicesQuery(mainDb, license).ToList();
        }

        /// <summary>
        /// Determines whether there exists a device that fails the license validation
        /// </summary>
        /// <param name="mainDb"></param>
        /// <returns></returns>
        public static bool AreUnlicensedDevicesRunning(WELNETEC4Main mainDb)
        {
            // Any runs as an existence query without loading the devices. It also refreshes the
            // cache from GetLicense.
            return UnlicensedRunningDevicesQuery(mainDb, null).Any();
        }

        private static IQueryable<Device> UnlicensedRunningDevicesQuery(WELNETEC4Main mainDb, Solrovia.Licensing.License license)
        {
            // Assigns the shared cache, so a licence supplied here is what GetLicense returns
            // afterwards until the cache is cleared.
            _cachedLicense = license ?? GetLicense(mainDb);

            // Get all of the enabled drivers and have the dm driver in the list as always enabled.
            List<Guid> enabledDevices = _cachedLicense.EnabledDeviceTypes.Select(edt => edt.DeviceTypeID).ToList();
            // Adding the reserved driver id means devices of that type are never reported as
            // unlicensed.
            enabledDevices.Add((Guid)Solrovia.InternalDrivers.ReservedDriverId); //ignores device manager driver

            // Devices are filtered only on IsDeleted, not on Enabled. The query is deferred and
            // runs when the caller enumerates it.
            var unlicensedRunningDevices =
                mainDb.Devices.Where(d => !d.IsDeleted).NotInList(d => d.DeviceType.DeviceTypeID, enabledDevices);

            return unlicensedRunningDevices;
        }

        /// <summary>
        /// Get the warning message used by the checklicense device
        /// to show a warning message listing the unlicensed devices
        /// </summary>
        /// <param name="license"></param>
        /// <returns></returns>
        public static string GetCheckLicenseWarningMessage(WELNETEC4Main mainDb, Solrovia.Licensing.License license = null)
            {
            // Builds a comma-separated list of quoted type names. Example: types Alpha and Beta
            // give "Alpha", "Beta" with the quotes included. No unlicensed devices gives an empty
            // string.
            List<Device> unlicensedDevices = GetUnlicensedRunningDevices(mainDb, license);
            string displayNameList = "";

            if (unlicensedDevices.Any())
            {
                //Ignore the SystemDriver
                List<string> devTypeNames = 
                    unlicensedDevices.Where(d => d.DeviceType.DeviceTypeID != (Guid)Solrovia.InternalDrivers.SystemDriverId)
                    .Select(d => d.DeviceType.Name).Distinct().ToList();            

                // The names are already distinct, so IndexOf gives each name's own position and
                // only the last one is written without a trailing separator.
                int count = devTypeNames.Count();

                foreach (string name in devTypeNames)
                {
                    if (devTypeNames.IndexOf(name) == count - 1)
                    {
                        displayNameList += "\"" + name + "\"";
                    }
                    else
                    {
                        displayNameList += "\"" + name + "\", ";
                    }
                }
            }
            return displayNameList;
        }

        /// <summary>
        /// Returns true when the device type has any non-deleted node whose node type the group
        /// lists for that same device type. Matching uses the node type's device type, whereas
        /// ValidateLicenseLimits counts nodes by their device's type.
        /// </summary>
        private static bool CheckIsAnyOffensiveNodeForDriverType(WELNETEC4Main mainDb, Guid deviceTypeId, Solrovia.Licensing.NodeTypeGroup nodeTypeGroup)
        {          
            // All nodes of the type are loaded first because the group-membership test uses the
            // licence's in-memory NodeTypes list, which cannot be translated into the database
            // query.
            var nodeList = mainDb.Nodes
                .Where(n => n.NodeType.DeviceType.DeviceTypeID == deviceTypeId)
                .ToList() //caching so that query is not done again just to filter what we need
                .Where(
                    n => nodeTypeGroup.NodeTypes.Any(sid => sid.NodeTypeID == n.NodeType.NodeTypeID && sid.DeviceTypeID == deviceTypeId) && !n.IsDeleted)
                .ToList();

            var offensiveNodeTypeIds = nodeList.Select(n => n.NodeType.NodeTypeID).Distinct().ToList();
            // An empty id list makes Contains false, so the result is false. Otherwise every
            // listed id came from a node of this type, so the query finds at least that node.
            if (mainDb.Nodes.Any(n => n.NodeType.DeviceType.DeviceTypeID == deviceTypeId && offensiveNodeTypeIds.Contains(n.NodeType.NodeTypeID)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the device type ids named in the group that belong to a non-deleted type with at
        /// least one non-deleted device. An id appears once for each node type the group lists
        /// under it.
        /// </summary>
        private static List<Guid> GetOffendingDeviceTypeGuid(WELNETEC4Main mainDb, Solrovia.Licensing.NodeTypeGroup nodeTypeGroup)
        {
            // Devices that are running.
            var activedeviceTypes = mainDb.DeviceTypes
                    .Where(dt => !dt.IsDeleted && dt.Devices.Any(d => !d.IsDeleted))
                    .ToList();

            return nodeTypeGroup.NodeTypes
                .Where(nodeTypeSid => activedeviceTypes.Any(dt => dt.DeviceTypeID == nodeTypeSid.DeviceTypeID))
                .Select(nodeTypeSid => nodeTypeSid.DeviceTypeID)
                .ToList();
        }

        /// <summary>
        /// With no server mapped, the method returns before SaveGraceStatus, so nothing is written.
        /// isCallingFromSystemDevice only enables the first-offence regrant further down.
        /// </summary>
        public static void UpdateGraceStatus(WELNETEC4Main mainDb, bool isCallingFromSystemDevice, ILogger logger)
        {
            GraceStatus gState = GraceStatus.LoadGraceStatus(mainDb);

            // Keyed by device server Pk. Each value holds the active server's grace status and the
            // device types currently pinging that server.
            Dictionary<int, Tuple<ServerGraceStatus, List<DeviceType>>> serverGraceDictionary = GetServerStatusMapping(mainDb, gState);
            if (!serverGraceDictionary.Any())
                return;

            UpdateServerStatusForeachServer(mainDb, serverGraceDictionary, gState, isCallingFromSystemDevice, logger);

            // Saves the state that UpdateServerStatusForeachServer has changed or copied back into
            // gState.
            gState.SaveGraceStatus(mainDb);
        }

	    /// <summary>
	    /// For each mapped server, validates every device type on it, marks grace, possibly
	    /// regrants hours on a first offence, deducts elapsed hours and logs the outcome. It then
	    /// copies the updated statuses into graceStatus.
	    /// </summary>
	    private static void UpdateServerStatusForeachServer(WELNETEC4Main mainDb, Dictionary<int, Tuple<ServerGraceStatus, List<DeviceType>>> serverGraceDictionary, GraceStatus graceStatus,
		    bool isCallingFromSystemDevice, ILogger logger)
        {
            // One licence, taken from the cache, is used for every server and device type in this
            // pass.
            Solrovia.Licensing.License license = GetLicense(mainDb);

			//Check and update grace status for each active driver server
            foreach (int driverServerPk in serverGraceDictionary.Keys)
            {
				// Servers missing from DeviceServers are skipped, leaving their grace entries
				// unchanged.
				var driverServer = mainDb.DeviceServers.FirstOrDefault(ds => ds.Pk == driverServerPk);
	            if (driverServer == null)
	            {
		            continue;
	            }

				ServerGraceStatus currentServerGraceStatus = serverGraceDictionary[driverServerPk].Item1;

                bool allDriversValid = true; //This is for local logging.
                List<string> offendingDriverTypes = new List<string>();
					// for each device type log the error this will result in multiple error messages for each driver type in a different driver server
					// and multiple messages for the system driver in different driver servers
                foreach (DeviceType deviceType in serverGraceDictionary[driverServerPk].Item2)
                {

                    // System and reserved drivers can still put a server into grace, but they are
                    // left out of the offending list that gets logged.
                    bool isSystemOrInternalDriver = deviceType.DeviceTypeID == Solrovia.InternalDrivers.SystemDriverId ||
                                                    deviceType.DeviceTypeID == (Guid)Solrovia.InternalDrivers.ReservedDriverId;

                    //Check license against specific driver server, a demo license always runs in grace
                    bool isValidLicense = license.Type != LicenseType.Demo && ValidateStandardLicence(mainDb, deviceType, driverServerPk, currentServerGraceStatus.ServerSignature, logger);

                    // A Demo licence is never valid here, so every device type fails and every
                    // mapped server goes into grace.
                    if (!isValidLicense)
                    {
                        if (allDriversValid)
                        {
                            allDriversValid = false;
                        }

                        if (!isSystemOrInternalDriver)
                        {
                            offendingDriverTypes.Add(deviceType.Name);
                        }

                        // First-offence regrant. It needs a call from the system device, no
                        // earlier offence, a Normal licence and the server's signature in the
                        // licence's ServerIDs. Setting HasOffence makes it happen once. From then
                        // on DeductGraceHours removes at most one hour per check.
                        if (isCallingFromSystemDevice && !currentServerGraceStatus.HasOffence && license.Type == LicenseType.Normal) //Prod or Beta 
                        {
                            bool passedSignaturecheck = license.ServerIDs.Any(id => id.SignatureString == currentServerGraceStatus.ServerSignature);
                            if (passedSignaturecheck)
                            {   //720hrs == 1 month grace wait
                                currentServerGraceStatus.HasOffence = true;
                                // Replaces the remaining hours outright, 30 × 24 = 720, whatever
                                // was left before.
                                currentServerGraceStatus.HoursLeft = 30 * 24;
                                logger.LogError($"Regranting grace period for first invalid license offence for server <{driverServer.Node.Name}>. Grace period has {currentServerGraceStatus.HoursLeft} hours left");
                            }
                        }
                        // Grace is switched on here and is only switched off further down when
                        // every driver on this server passes.
                        if (!currentServerGraceStatus.IsGraceActive)
                        {
                            currentServerGraceStatus.IsGraceActive = true; //Set from here as 2 checks can occur in 1 license check loop
                        }

                    }
                }

                logger.LogInformation($"Checking license for Unison Server <{driverServer.Node.Name}> with Pk <{driverServerPk}> and signature <{currentServerGraceStatus.ServerSignature}>\n" +
                                       $"All Drivers Valid: {allDriversValid}\n" +
                                       $"Offending Drivers: {string.Join(",", offendingDriverTypes)}\n" +
                                       $"Demo License: {license.Type == LicenseType.Demo}");

                // Snapshot of the status as it stands after the driver loop, including the grace
                // flag that loop may have just set. The logs report these values.
                DateTime lastCheck = currentServerGraceStatus.LastCheck;
                DateTime utcNow = mainDb.FnGetUtcNow();
                bool hasOffence = currentServerGraceStatus.HasOffence;
                int hoursLeft = currentServerGraceStatus.HoursLeft;
                bool isGraceActive = currentServerGraceStatus.IsGraceActive;
                bool activeServer = currentServerGraceStatus.IsActiveServer;

                // LastCheck only advances while grace is active. On the first failing check after
                // a clean period, the whole gap since the old LastCheck is deducted. Example:
                // LastCheck 10 hours ago, no offence and 100 hours left give 90.
                if (isGraceActive)
                {
                    //Calculate the grace hours remaining.
                    currentServerGraceStatus.HoursLeft = DeductGraceHours(lastCheck, utcNow, hasOffence, hoursLeft);
                    currentServerGraceStatus.LastCheck = utcNow;
                }

                if (allDriversValid)
                {
                    // Grace turns off, but HoursLeft is not restored. Whatever was deducted stays
                    // deducted.
                    currentServerGraceStatus.IsGraceActive = false;
                    logger.LogInformation($"Grace period for Unison Server <{driverServer.Node.Name}> with Pk <{driverServerPk}> is OFF!\n" +
                                           $"Grace hours left: {currentServerGraceStatus.HoursLeft}\n" +
                                           $"Grace Active: {isGraceActive}\n" +
                                           $"Active Server: {activeServer}\n" +
                                           $"Has Offence: {hasOffence}\n" +
                                           $"Last Check: {utcNow}");
                }
                else
                {
                    logger.LogWarning($"Grace period for Unison Server <{driverServer.Node.Name}> with Pk <{driverServerPk}> is ON! Please check your system configuration.\n" +
                                            $"Grace hours left: {currentServerGraceStatus.HoursLeft}\n" +
                                            $"Grace Active: {isGraceActive}\n" +
                                            $"Active Server: {activeServer}\n" +
                                            $"Has Offence: {hasOffence}\n" +
                                            $"Last Check: {utcNow}");
                }

            }
            // Copy the updated server statuses back into the global server mapping to ensure consistency between servers.
            foreach( string SerialisationDataForEchoInDriverServer in graceStatus.Servers.Keys.ToList() )	// Takes snapshot of keys collection
            {
                // An entry is replaced only if its Pk is mapped and it is in grace. Entries with
                // the same Pk under another signature also receive the active server's status
                // object.
                var dbValue = graceStatus.Servers[SerialisationDataForEchoInDriverServer];
                if (serverGraceDictionary.ContainsKey(dbValue.DeviceServerPk) && graceStatus.Servers[SerialisationDataForEchoInDriverServer].IsGraceActive)
                {
                    graceStatus.Servers[SerialisationDataForEchoInDriverServer] = serverGraceDictionary[dbValue.DeviceServerPk].Item1;
                }
            }
        }

        /// <summary>
        /// Builds a map from device server Pk to the server's active grace status and the distinct
        /// device types whose representative device last pinged that server. Servers without an
        /// active grace entry are left out. With no grace entries at all the map is empty.
        /// </summary>
        private static Dictionary<int, Tuple<ServerGraceStatus, List<DeviceType>>> GetServerStatusMapping(WELNETEC4Main mainDb, GraceStatus graceStatus)
        {
            //Get all device servers
            var driverServerDictionary = new Dictionary<int, Tuple<ServerGraceStatus, List<DeviceType>>>();
			// Deferred query, so each FirstOrDefault below makes its own database call.
			var driverServerQuery = mainDb.DeviceServers.Where(ds => !ds.IsDeleted);
            var devices = GetAllDevicesPerDeviceTypePerServer(mainDb);
            if (!graceStatus.Servers.Any())
                return driverServerDictionary;

            foreach (Device device in devices)
            {
                // Pings with no LastPing, or with a LastPing in the year 2000, are ignored. The
                // latest remaining ping decides which server the device belongs to.
                var pingResults = mainDb.SpGetFailoverPings(device.Pk).Where(r => r.LastPing != null && r.LastPing.Value.Year != 2000).ToList();
                if (pingResults.Any())
                {
                    var activeFailOverPingResult =
                        pingResults.OrderByDescending(r => r.LastPing)
                            .First();

                    // The ping records a server node, so the device server is found through
                    // Node_fk rather than Pk.
                    DeviceServer deviceServer = driverServerQuery.FirstOrDefault(ds => ds.Node_fk == activeFailOverPingResult.ServerNodePK);
                    if (deviceServer != null)
                    {
                        if (driverServerDictionary.ContainsKey(deviceServer.Pk))
                        {
                            // Device types are kept distinct per server by their Pk.
                            if (!driverServerDictionary[deviceServer.Pk].Item2.Any(dt => dt.Pk == device.DeviceType.Pk))
                            {
                                driverServerDictionary[deviceServer.Pk].Item2.Add(device.DeviceType);
                            }
                        }
                        else
                        {
                            // Chooses the active entry for this device server. If there is none,
                            // the server is not added, and later devices for the same server try
                            // again.
                            ServerGraceStatus curSererGraceStatus =
                                graceStatus.Servers.Values.Where(status => status.DeviceServerPk == deviceServer.Pk).FirstOrDefault(status => status.IsActiveServer);
                            
                            if (curSererGraceStatus != null)
                            {
                                driverServerDictionary.Add(deviceServer.Pk, new Tuple<ServerGraceStatus, List<DeviceType>>(curSererGraceStatus, new List<DeviceType>() { device.DeviceType }) );
                            }
                            
                        }
                    }

                }
            }
            return driverServerDictionary;
        }


        /// <summary>
        /// Reduces the ping map to one representative device per server node and device type, in
        /// the order the devices were added.
        /// </summary>
        private static List<Device> GetAllDevicesPerDeviceTypePerServer(WELNETEC4Main mainDb)
        {
            List<Device> uniqueDeviceTypePerServerDevices = new List<Device>();
            var activeDevicesByServerDictionary = GetActiveDevicesByLatestPing(mainDb);

            if (!activeDevicesByServerDictionary.Any())
            {
                return uniqueDeviceTypePerServerDevices;
            }

            // iterate over the remaining devicePks for servers
            foreach (int serverNodePK in activeDevicesByServerDictionary.Keys)
            {
                var deviceTypeServerDictionary = activeDevicesByServerDictionary[serverNodePK];
                foreach (Guid guidKey in deviceTypeServerDictionary.Keys)
                {
                    // Lists are always created holding one device, so this takes the first device
                    // found for that type.
                    Device activeDevice = deviceTypeServerDictionary[guidKey].FirstOrDefault();

                    if (activeDevice != null)
                    {
                        uniqueDeviceTypePerServerDevices.Add(activeDevice);
                    }
                }
            }

            return uniqueDeviceTypePerServerDevices;
        }

        /// <summary>
        /// Get all active Device that have a ping setup to a server
        /// </summary>
        /// <returns>A dictionary of device type guids for each server given a device server pk</returns>
        private static Dictionary<int, Dictionary<Guid, List<Device>>> GetActiveDevicesByLatestPing(WELNETEC4Main mainDb)
        {
            // Keyed by the ServerNodePK of the latest ping, then by device type id.
            var serverDevicesDictionary = new Dictionary<int, Dictionary<Guid, List<Device>>>();

            // Loaded once and used both to iterate and to check the ping's DevicePK.
            var devices = mainDb.Devices.Where(d => !d.IsDeleted).ToList();
            foreach (var device in devices)
            {
                var pingResults = mainDb.SpGetFailoverPings(device.Pk).Where(r => r.LastPing != null && r.LastPing.Value.Year != 2000).ToList();
                if (pingResults.Any())
                {
                    var activeFailOverPingResult =
                        pingResults.OrderByDescending(r => r.LastPing)
                            .First();

                    // The latest ping must carry a DevicePK matching some non-deleted device in
                    // the list. The match is checked against the whole list, not only this device.
                    if (devices.FirstOrDefault(d => activeFailOverPingResult.DevicePK.HasValue && d.Pk == activeFailOverPingResult.DevicePK.Value) != null)
                    {
                        int driverNodeServerPk = activeFailOverPingResult.ServerNodePK;

                        if (serverDevicesDictionary.ContainsKey(driverNodeServerPk))
                        {
                            var deviceTypeServerDictionary = serverDevicesDictionary[driverNodeServerPk];
                            Guid deviceTypeGuid = device.DeviceType.DeviceTypeID;
                            if (deviceTypeServerDictionary.ContainsKey(device.DeviceType.DeviceTypeID))
                            {
                                deviceTypeServerDictionary[deviceTypeGuid].Add(device);
                            }
                            else // Guid not in list carry on...
                            {
                                deviceTypeServerDictionary.Add(deviceTypeGuid, new List<Device>() {device});
                            }
                        }
                        else
                        {
                            var deviceServerDictionaryNew = new Dictionary<Guid, List<Device>>() {{
                                device.DeviceType.DeviceTypeID, new List<Device>() { device }
                            }};
                            serverDevicesDictionary.Add(activeFailOverPingResult.ServerNodePK, deviceServerDictionaryNew);
                        }
                    }
                }
            }

            return serverDevicesDictionary;
        }

        /// <summary>
        /// Subtract hours elapsed since last check from the specific server's grace period
        /// </summary>
        /// <param name="utcBefore"></param>
        /// <param name="utcNow"></param>
        /// <param name="hasOffence"></param>
        /// <returns></returns>
        private static int DeductGraceHours(DateTime utcBefore, DateTime utcNow, bool hasOffence, int hoursLeft)
        {
			// Absolute elapsed hours, rounded half away from zero, so a clock moving backwards
			// still counts. Example: 2.6 hours rounds to 3, and 0.4 hours rounds to 0 and deducts
			// nothing. Nothing is deducted once hoursLeft is below 1.
			double durationInHours = Math.Round(Math.Abs((utcNow - utcBefore).TotalHours), System.MidpointRounding.AwayFromZero);
            if (durationInHours >= 1 && hoursLeft >= 1)
            {
                // Example: 3 elapsed hours with 50 left gives 47 without an offence and 49 with
                // one.
                if (hasOffence && durationInHours > 1) //Deducts at most one hour per check
                {
                    durationInHours = 1;
                }
                // The rounded value is already whole, so Floor does not change it. The result can
                // drop below zero: 1 hour left and 5 elapsed without an offence give -4.
                hoursLeft -= (int)Math.Floor(durationInHours);
            }

            return hoursLeft;
        }

        /// <summary>
        /// Validate the current license for the currently running driver server
        /// </summary>
        /// <returns>True if license is valid</returns>
        public static bool ValidateStandardLicence(WELNETEC4Main mainDb, DeviceType deviceType, int driverServerPk, string computerSignatureOfDriverServer, ILogger logger)
        {
            // Types are classed by TypeClass here, not by the id test
            // UpdateServerStatusForeachServer uses. The flag only silences logging and skips the
            // same-server check.
            bool isSysOrInternal = deviceType.TypeClass == DeviceTypeClass.Global || deviceType.TypeClass == DeviceTypeClass.System;

            try
            {
                // Any exception from the computer, limit, version or enabled-device checks lands
                // in the catch block below and is classified by its type.
                ValidateLicenseLimitsAndComputerSign(mainDb, deviceType, computerSignatureOfDriverServer);               
                return true;
            }
            catch (Exception licenseValidationError)
            {
                if (licenseValidationError is DeveloperLicenseDetectedException)
                {
                    return true;
                }

                // The node-limit exception carries the group that broke its limit. This type fails
                // only if it owns nodes in that group, or if another type named in the group has
                // devices pinging this same server.
                if (licenseValidationError is NodeLimitExceededException offenceEx) // check if it's this driver type that has an offending node 
                {
                    //Check if this is the offending driver
                    if (CheckIsAnyOffensiveNodeForDriverType(mainDb, deviceType.DeviceTypeID, offenceEx.OffenceNodeGroup))
                    {          
                        if (!isSysOrInternal)
                            logger.LogWarning($"Checking license for {deviceType.Name}, Invalid license, Node limit exceeded! - {offenceEx.Message}");
                        // Logged only for non-system types, but the failure still counts towards
                        // this server's grace.
                        return false;
                    } 
                    else // check other driver types on same server to see if they're offensive
                    {
                        if (!isSysOrInternal)
                        {
                            var offendingGuid = GetOffendingDeviceTypeGuid(mainDb, offenceEx.OffenceNodeGroup);
                            if (IsOtherDeviceOnSameServerOffending(mainDb, driverServerPk, offendingGuid, logger))
                            {
                                //Offending nodes are on same driver server on different driver types
                                return false;
                            }
                        }  
                    }
                }
                else if (licenseValidationError is DriverUnlicensedException)
                {
                    if (!isSysOrInternal)
                    {
                        logger.LogWarning($"Checking license for {deviceType.Name}, Invalid license, device is not licensed! - {licenseValidationError.Message}");
                    }
                    // A type missing from EnabledDeviceTypes always fails, whether or not it is a
                    // system type.
                    return false;
                }
                else
                {
                    if (!isSysOrInternal)
                        logger.LogWarning($"Checking license for {deviceType.Name}, General license exception was caught. Invalid license - {licenseValidationError.Message}");
                    return false;
                }
            }

            // Reached only when a node limit is exceeded and neither this type nor any same-server
            // type owns the offending nodes. The type is then treated as valid.
            return true;
        }

        /// <summary>
        /// Loads every device of the offending types, with no IsDeleted filter. Returns true if any
        /// of them has any ping at this server's node, not only its latest ping. An unknown server
        /// Pk gives false.
        /// </summary>
        private static bool IsOtherDeviceOnSameServerOffending(WELNETEC4Main mainDb, int deviceServerPk, List<Guid> offendingGuids, ILogger logger)
        {
            List<Device> devicesToCheck = mainDb.Devices.Where(d => offendingGuids.Contains(d.DeviceType.DeviceTypeID)).ToList();
            DeviceServer currentDriverServer = mainDb.DeviceServers.FirstOrDefault(ds => ds.Pk == deviceServerPk);

            foreach (Device device in devicesToCheck)
            {
                if (currentDriverServer != null)
                {
                    var pingResults = mainDb.SpGetFailoverPings(device.Pk).Where(r => r.LastPing != null && r.LastPing.Value.Year != 2000).ToList();
                    if (pingResults.Any(r => r.ServerNodePK == currentDriverServer.Node_fk)) //found a offending node to same driver server, solution is to return / refresh since there's no way to change the current state
                    {
                        logger.LogWarning($"Driver <{device.DeviceType.Name}> on the same server failed the license check!");
                        return true; 
                    }
                }   
            }
            return false;
        }

        /// <summary>
        /// Registers or refreshes this computer's grace entry as the active one for the device
        /// server and saves the result. A null server returns without saving.
        /// </summary>
        public static void UpdateIdentityForServerGraceStatus(WELNETEC4Main mainDb, GraceStatus graceStatus, string serverComputerSignature, DeviceServer driverServer)
        {
            if (driverServer == null) return;

            graceStatus.UpdateServerStatusIfNotExists(mainDb, serverComputerSignature);
            // Indexing by signature relies on UpdateServerStatusIfNotExists having created the
            // entry.
            graceStatus.Servers[serverComputerSignature].DeviceServerPk = driverServer.Pk;
            graceStatus.Servers[serverComputerSignature].ServerSignature = serverComputerSignature;
            graceStatus.Servers[serverComputerSignature].IsActiveServer = true;

            // Other signatures recorded against the same device server are marked inactive,
            // leaving this signature as the only active entry for that Pk.
            foreach (var keySignature in graceStatus.Servers.Keys.ToList())
            {
                if (graceStatus.Servers[keySignature].DeviceServerPk == driverServer.Pk && keySignature != serverComputerSignature)
                {
                    graceStatus.Servers[keySignature].IsActiveServer = false;
                }
            }
            graceStatus.SaveGraceStatus(mainDb);
        }

        #endregion
    }
}
