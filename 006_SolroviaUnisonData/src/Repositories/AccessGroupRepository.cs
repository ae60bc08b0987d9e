/*
 * Repository for access groups that loads each group with its members and internal users. A group
 * counts as changed when the group or any of those children has a newer version. Permissions are
 * added as new AccessGroupMember rows on the group's collection, and this class does not save
 * them.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Helpers;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class AccessGroupRepository : FullRepositoryBase<AccessGroup>, IAccessGroupRepository
    {
        public AccessGroupRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true) : base(dbContext, allowProxyCreation)
        {
        }

        public override IQueryable<AccessGroup> ChangesSince(long fromVersion)
        {
            // A group qualifies if its own version, or any member's or internal user's version,
            // exceeds fromVersion; e.g. fromVersion 10 picks a group at version 8 that has one
            // member at 12.
            return
                Query()
                    .Where(
                        ag =>
                            ag.Version > fromVersion || ag.AccessGroupMembers.Any(agm => agm.Version > fromVersion) ||
                            ag.InternalAccessGroupUsers.Any(agu => agu.Version > fromVersion));
        }

        public override IQueryable<AccessGroup> ChangesSince(long fromVersion, long toVersion)
        {
            // Same test over the half-open range (fromVersion, toVersion]: with 10 and 20, version
            // 10 is excluded and version 20 is included.
            return
                Query()
                    .Where(
                        ag =>
                            (ag.Version > fromVersion && ag.Version <= toVersion) ||
                            ag.AccessGroupMembers.Any(agm => agm.Version > fromVersion && agm.Version <= toVersion) ||
                            ag.InternalAccessGroupUsers.Any(agu => agu.Version > fromVersion && agu.Version <= toVersion));
        }

        public override IQueryable<AccessGroup> Query()
        {
            return base.Query()
                        .Include(e => e.AccessGroupMembers)
                        .Include(e => e.InternalAccessGroupUsers);
        }

        public AccessGroupMember AddPermission(AccessGroup accessGroup, int accessNodeId)
        {
            // The first system-flagged access schedule node becomes the default for both the in
            // and out schedule; throws if there is none.
            var defaultSchedule = UnisonDataContext.Nodes.FirstOrDefault(n => n.NodeType.Category == NodeCategory.AccessSchedule && n.NodeFlags == NodeFlags.System);
            if (defaultSchedule == null)
            {
                throw new InvalidConstraintException("Default (Always) access schedule not found!");
            }

            return AddPermission(accessGroup, accessNodeId, defaultSchedule.Pk, defaultSchedule.Pk);
        }

        public AccessGroupMember AddPermission(AccessGroup accessGroup, int accessNodeId, int? accessScheduleInId, int? accessScheduleOutId)
        {
            var accessGroupMember = new AccessGroupMember
            {
                AccessNodeFk = accessNodeId,
                TimeTableInFk = accessScheduleInId,
                TimeTableOutFk = accessScheduleOutId,
                ValidFromUtc = System.Data.SqlTypes.SqlDateTime.MinValue.Value,
                ValidUntilUtc = System.Data.SqlTypes.SqlDateTime.MaxValue.Value
            };

            accessGroup.AccessGroupMembers.Add(accessGroupMember);

            return accessGroupMember;
        }
    }
}
