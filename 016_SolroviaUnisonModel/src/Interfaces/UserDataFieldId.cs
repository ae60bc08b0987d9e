namespace Solrovia.Unison.Model.Interfaces
{
    /// <summary>UserDataField IDs</summary>
    public enum UserDataFieldId
    {
        /// <summary>None</summary>
        None = 10,

        /// <summary>EMail Id</summary>
        EmailId = 11,

        /// <summary>Phone Number</summary>
        PhoneNumber = 12,

        /// <summary>Department</summary>
        Department = 13,

        /// <summary>Enterprise</summary>
        Enterprise = 14,

        /// <summary>Executive</summary>
        Executive = 15,

        /// <summary>Supervisor</summary>
        Supervisor = 16,

        /// <summary>Escort Capable</summary>
        EscortCapable = 17,

        /// <summary>Escort Required</summary>
        EscortRequired = 18,

        /// <summary>Store Permanently</summary>
        StorePermanently = 19,

        /// <summary>Office Mode</summary>
        OfficeMode = 20,

        /// <summary>Personal Category</summary>
        PersonalCategory = 21,

        /// <summary>Schindler Master Group</summary>
        SchindlerMasterGroup = 101,

        /// <summary>ProxSafe – Used Id</summary>
        ProxSafeUsedId = 111,

        /// <summary>ProxSafe – Key Count Limit</summary>
        ProxSafeMaxKeyLimit = 112,

        /// <summary>ProxSafe – Admin Role</summary>
        ProxSafeAdminRole = 113,

        /// <summary>ProxSafe – Time Profile</summary>
        ProxSafeTimeProfile = 114,

        /// <summary>ProxSafe – Access</summary>
        ProxSafeAccess = 118,

        /// <summary>Title</summary>
        Title = 260,

        /// <summary>Initial</summary>
        Initial = 261,

        /// <summary>PAC Key Holder ID</summary>
        PACKeyHolderID = 262,

        /// <summary>PAC Org Unit Id</summary>
        PACOrgUnitID = 263,

        /// <summary>PAC Key Holder Category ID</summary>
        PACKeyHolderCategoryID = 264,

        /// <summary>Employee Number</summary>
        EmployeeNumber = 265,

        /// <summary>Date of Birth</summary>
        DateOfBirth = 267,

        /// <summary>Work Phone</summary>
        WorkPhone = 268,

        /// <summary>BioStar User Group</summary>
        BioStarUserGroup = 269,
    }
}
