using System;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// N.B. Reports are only visible if you have correct access to their ViewID. They are not like, restricted further by the DetailID though, anyway.
    /// </summary>
    public interface IProfileAccess : IDatastoreEntity
    {
        /// <summary>
        /// For saved queries with Reports, specify which Queriyng View Type this Profile has access to
        /// </summary>
        Guid ViewID { get; set; }

        /// <summary>
        /// When true, this Profile has access to be elevated using this credential (i.e. use+elevate profile system)
        /// </summary>
        bool ToBeElevated { get; set; }

        /// <summary>
        /// Refer to PacData.GetProfileAccess(long profilePK); for possible values/sub-components, e.g. 0 == Full Access,
        /// </summary>
        int DetailID { get; set; }
    }
}
