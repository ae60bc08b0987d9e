/*
 * Repository contract for access groups that combines query, add, update and mark-deleted
 * operations. It adds two AddPermission overloads that grant a group a permission on an access
 * node by its id, returning the new member. The longer overload also takes optional entry and exit
 * schedule ids.
 */
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IAccessGroupRepository : IQueryRepository<AccessGroup>, IAddRepository<AccessGroup>,
        IUpdateRepository<AccessGroup>, IMarkDeleteRepository<AccessGroup>
    {
        AccessGroupMember AddPermission(AccessGroup accessGroup, int accessNodeId);

        AccessGroupMember AddPermission(AccessGroup accessGroup, int accessNodeId, int? accessScheduleInId, int? accessScheduleOutId);
    }
}
