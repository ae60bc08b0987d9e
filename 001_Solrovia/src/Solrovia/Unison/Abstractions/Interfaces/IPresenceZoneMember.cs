using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// NOTE: Always incoming or outgoing only between the PresenceZone and the value NodePK
    /// in the InFunction/OutFunction representing a Device on a controller forming part of the DeviceGroup.
    /// </summary>
    public interface IPresenceZoneMember : IDatastoreEntity
    {
        /// <summary>
        /// Member can only be incoming or outgoing between the PresenceZone and the value NodePK
        /// in the InFunction representing a Door on a controller forming part of the DeviceGroup.
        /// </summary>
        PresenceZoneMemberType InFunction { get; set; }

        /// <summary>
        /// Member can only be incoming or outgoing between the PresenceZone and the value NodePK
        /// in the OutFunction representing a Door on a controller forming part of the DeviceGroup
        /// </summary>
        PresenceZoneMemberType OutFunction { get; set; }
    }
}
