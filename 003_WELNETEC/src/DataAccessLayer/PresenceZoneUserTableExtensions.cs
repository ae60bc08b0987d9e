/*
 * Adds a KickOut command that passes a presence-zone user's zone, user and operator keys and names
 * to the context's SpExitPresenceZone call.
 */
using System.Linq.Expressions;
using WELNETEC.Support;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    public static class PresenceZoneUserTableExtensions
    {
        public static void KickOut(this DatastoreTable<PresenceZoneUser> pTable, PresenceZoneUser pUser, Operator pOperator)
        {
            // Dereferences the zone, its node, the user and the operator, so none of them may be
            // null.
            pTable.Context.SpExitPresenceZone(pUser.PresenceZone.Pk, pUser.PresenceZone.Node.FullName, pUser.User.Pk, pUser.User.Name, 0, string.Empty, 3, pOperator.Pk, pOperator.FullName, null);
        }
    }
}
