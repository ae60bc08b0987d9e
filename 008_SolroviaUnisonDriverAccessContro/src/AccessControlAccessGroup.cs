using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.AccessControl
{
    /// <summary>
    /// Documented in Solrovia.Unison.Driver.AccessControl.dll
    /// </summary>
    public class AccessControlAccessGroup
    {
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public string Name { get; internal set; }
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public int AccessGroupPk { get; internal set; }
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public DateTimeOffset ValidFrom { get; internal set; } = DateTimeOffset.MinValue;
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public DateTimeOffset ValidUntil { get; internal set; } = DateTimeOffset.MaxValue;
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public bool IsPersonalAccess { get; internal set; }
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public int? PersonalAccessUserPk { get; internal set; }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public List<AccessControlAccessMember> AccessMembers { get; internal set; } = new List<AccessControlAccessMember>();
    }
}
