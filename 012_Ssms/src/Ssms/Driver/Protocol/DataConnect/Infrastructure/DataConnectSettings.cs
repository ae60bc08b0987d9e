namespace SSMS.Driver.Protocol.DataConnect.Infrastructure
{
    /// <summary>
	/// Settings required to open a DataConnect SQL connection.
	/// Intended to be populated from driver-level configuration (UI / secure secrets service).
	/// </summary>
    /// <remarks>
	/// Optional UDF values (not dynamically displayed)
	/// Any Enhanced Datahub UDF (User defined field)
	///  - CardNext: For now it will need to be configured as a valid UdfID (e.g. 4) in Datahub per Card Record.
	///	 - UDF 14
	///	 - UDF 26
	///
	/// Optional Card Format UDFs (not dynamically displayed)
	///	- BiometicID
	///	- CardCapacity
	///	- CardType
	///	- IrisID
	///	- KeyCount
	///
	/// Optional Card Settings
	/// - AreaID (Default on Datahub instance = null)
	/// - CardExpiryAmount & CardExpiryDateActive (Card Expiry column is populated if configured on parent card type with a configured 
    /// - ExpiryMode in Datahub.config, otherwise these values will be omitted)
	/// - ColourId (Datahub valid values 0..=96)
	/// - CommandCard (Valid Unison card format required on host)
	/// - EnableConsecutiveCleardownCount (Datahub valid values 0..=15)
	/// - EnableExtendedAccess (Requires that the parent card type is a valid unison card type)
	/// - EnableFirstCardInFirstOutAccess (Will only be populated if explicitly enabled)
	/// - FirstCardInFirstOutTimer (Requires that the parent card type is a valid unison card type)
	/// - LargeAreaControl (Will only be populated if explicitly enabled)
	/// - LiftGroupId (Requires that specific applications and other settings are pre-configured and enabled on Datahub instance)
	/// - LiftMenu (requires that specific applications and other settings are pre-configured and enabled on Datahub instance)
	/// - LoggingOn (Card-level logging-on/-off settings)
	/// - OpenAwayDelay (Requires that OpenAwayMode and OpenAwayModeTime are configured or left as default in the CardAccessTable of Datahub)
	/// - OperatorGroup (Not populated if OperatorGroup is already linked (e.g. OperatorGroupId = 1) or not configured in the OperatorGroupTable)
	/// - PersonalDataLanguage (Not requried)
	/// - System (Retaired UNISON 200i system integration)
	/// - VerificationProfileId (Can only be populated if configured in Datahub database)
	/// - PortalDesktop (Populated with an empty string)
	/// - VehicleMake & VehicleMaxSpeed & VehicleModel & VehicleRegistration are Partition Card Specific. Not used in EM
    /// </remarks>
    public sealed class DataConnectSettings
    {
        /// <summary>
        /// Every query opened through the context uses this, including the three-part names into
        /// multiMAX and multiMAXImport.
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Custom UDF (number) enabling the import of a large card range
        /// </summary>
        public int CardNumberFieldId { get; set; }

        /// <summary>
        /// Custom UDF that contains the CustomerCode (PartitionId 
        /// </summary>
        public int CustomerCodeFieldId { get; set; }

        /// <summary>
        /// Configuration used to determine if CustomerCodes are populated  OR UDF1
        /// </summary>
        public bool MultipleCardsEnabled { get; set; }

        /// <summary>
        /// Custom shared folder address where card faces are moved to during the import.. must be of the form \\host/path\subpath
        /// </summary>
        public string SharedFolderPathImport { get; set; }

        /// <summary>
        /// Custom shared export folder address from where card faces are copied from.. must be of the form \\host/path\subpath
        /// </summary>
        public string SharedFolderPathExport { get; set; }

        /// <summary>
        /// Shared folder access credential: username 
        /// </summary>
        public string SharedFolderUsername { get; set; }

        /// <summary>
        /// Shared folder access credential: password 
        /// </summary>
        public string SharedFolderPassword { get; set; }
    }
}
