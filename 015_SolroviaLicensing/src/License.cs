using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

namespace Solrovia.Licensing
{
    /// <summary>
    /// Whether a license is verified or invalid.
    /// </summary>
    /// <remarks>This is not serialized</remarks>
    public enum LicenseStatus
    {
        /// <summary>
        /// Verified is zero, but a new License still starts Invalid because the constructor sets it
        /// explicitly.
        /// </summary>
        Verified = 0,
        Invalid = 1
    }

    /// <summary>
    /// Specifies what type the license is.
    /// </summary>
    public enum LicenseType
    {
        NoLicense = 0,
        Demo = 1,
        Developer = 3,
        Normal = 4
    }

    /// <summary>
    /// Identifies a node type of a certain device type.
    /// </summary>
    [DataContract]
    public class NodeTypeSID
    {
        [DataMember] public Guid DeviceTypeID { get; set; }
        [DataMember] public int NodeTypeID { get; set; }
    }

    /// <summary>
    /// Node type group helper class: a collection of NodeTypes with the same limit.
    /// </summary>
    [DataContract]
    public class NodeTypeGroup
    {
        public NodeTypeGroup()
        {
            NodeTypes = new List<NodeTypeSID>();
        }

        [DataMember] public List<NodeTypeSID> NodeTypes { get; set; }
        [DataMember] public string Name { get; set; }

        [DataMember] public Dictionary<string, string> NameResource { get; set; }

        public string GetName(string strCultureName)
        {
            if (NameResource == null)
            {
                return Name;
            }

            // An unknown culture, or a NameResource without that key, falls back to the plain
            // Name, which may be null.
            if (!NameResource.ContainsKey(strCultureName))
            {
                return Name;
            }

            return NameResource[strCultureName];
        }

        public string GetName()
        {
            // Looks up by two-letter code only, so "de-AT" and "de-DE" share the "de" entry.
            return GetName(System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// The limit of the Node Type group
        /// </summary>
        [DataMember] public int NodeLimit { get; set; }
    }

    /// <summary>
    /// Describes a device type that is enabled by the license.
    /// </summary>
    [DataContract]
    public class EnabledDevice
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public Guid DeviceTypeID { get; set; }
    }

    /// <summary>
    /// Describes a client function that is part of the license.
    /// </summary>
    [DataContract]
    public class ClientFunction
    {
        [DataMember] public Guid PluginID { get; set; }
        [DataMember] public int DetailID { get; set; } // optional
    }

    /// <summary>
    /// Represents a Unison license.
    /// </summary>
    [DataContract]
    public class License
    {
        /// <summary>
        /// Constructor that sets <see cref="Type"/> to 'NoLicense'.
        /// </summary>
        public License()
        {
            Status = LicenseStatus.Invalid;
            ServerIDs = new List<ComputerID>();
            Type = LicenseType.NoLicense;
            NodeLimits = new List<NodeTypeGroup>();
            // A new license allows one client unless set otherwise.
            ClientCount = 1;
            EnabledDeviceTypes = new List<EnabledDevice>();
            EnabledClientFunctions = new List<ClientFunction>();
        }

        public License(LicenseType eType) : this()
        {
            Type = eType;
        }

        [DataMember] public LicenseType Type { get; set; }

        [DataMember] public string ProductName { get; set; }

        [DataMember] public int LicenseVersion { get; set; }

        [DataMember] public string FacilityName { get; set; }

        [DataMember] public string CustomerName { get; set; }

        [DataMember] public string ProductVersion { get; set; }


        [DataMember] public Dictionary<string, string> LicenseTypeResource { get; set; }

        /// <summary>
        /// Unique identifier of this license.
        /// </summary>
        [DataMember] public Guid LicenseID { get; set; }

        /// <summary>
        /// List of 'ServerID's for which this license is valid
        /// </summary>
        [DataMember] public List<ComputerID> ServerIDs { get; set; }

        /// <summary>
        /// The amount of clients this license allows to connect.
        /// </summary> 
        [DataMember] public int ClientCount { get; set; }

        /// <summary>
        /// List of node types and their associated limits.
        /// </summary>
        [DataMember] public List<NodeTypeGroup> NodeLimits { get; set; }

        /// <summary>
        /// List of device types that are enabled for this computer.
        /// </summary> 
        [DataMember] public List<EnabledDevice> EnabledDeviceTypes { get; set; }

        /// <summary>
        /// List of client functions that are enabled for this computer.
        /// </summary> 
        [DataMember] public List<ClientFunction> EnabledClientFunctions { get; set; }

        [DataMember] public DateTime? LicenseValidUntilUtc { get; set; }

        /// <summary>
        /// Ignore property, do not serialize into XML, do not refer to in Designer
        /// </summary>
        public LicenseStatus Status { get; set; }

        public bool IsValid
        {
            get { return Status == LicenseStatus.Verified; }
        }

        public bool IsInvalid
        {
            get { return !IsValid; }
        }

        /// <summary>
        /// If Status is LicenseStatus.Invalid, then the exception is taken from here.
        /// </summary>
        public Exception InvalidStatusError { get; set; }

        /// <summary>
        /// This checks if the license is valid for this computer or machine.
        /// </summary>
        /// <param name="computerSignature">
        /// A possible signature for the server the license is in use for.  If null this will
        /// be the current machine's signature.  Note: this is usually the signature of the
        /// server.
        /// </param>
        /// <returns>
        /// True if the license is valid on this computer otherwise.
        /// False if the license is invalid or is for a different computer.
        /// </returns>
        public bool IsComputerLicensed(string computerSignature = null)
        {
            // Only ReadLicense sets Verified, so a license built in code never passes this check.
            if (Status == LicenseStatus.Invalid)
            {
                return false;
            }

            // NoLicense and Demo are refused here even when the signature checks out and the
            // machine is listed.
            switch (Type)
            {
                case LicenseType.NoLicense :
                case LicenseType.Demo :
                    return false;
            }

            // Falls back to this machine's cached fingerprint when no signature is passed in.
            computerSignature = computerSignature ?? LicensingTools.GetComputerSignature();

            return FindComputerID(computerSignature) != null;
        }

        private ComputerID FindComputerID(string computerSignature)
        {
            // An empty ServerIDs list means no machine is licensed.
            foreach (ComputerID sid in ServerIDs)
            {
                if (sid.SignatureString == computerSignature)
                {
                    return sid;
                }
            }
            return null;
        }
    }
}
