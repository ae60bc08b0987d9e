/*
 * Decides whether a card, user or access group reaches the node subtree at NodeTreePath, both now
 * (IsLinked) and as of FromVersion (WasLinked). A card reaches the subtree through its user, a
 * user through its non-deleted access-group-user rows, and a group through its member rows whose
 * TreePath begins with NodeTreePath. The lookups recurse down that chain and memoize each answer
 * per entity in three caches that are never cleared, so one instance keeps the first answer it
 * computed for each entity.
 */
using Solrovia.Unison.Driver.AccessControl.Versioning;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Driver.AccessControl.Manager
{
    public class AccessControlMapChecker : IAccessControlMapChecker
    {
        /// <summary>
        /// Source of card, access-group-user and access-group-member rows, including deleted ones
        /// with their create and update versions.
        /// </summary>
        private readonly AccessControlVersionMap _map;

        /// <summary>
        /// Per-card memo. Each entry holds the current and past answers separately, and null marks
        /// an answer not yet computed.
        /// </summary>
        private readonly Dictionary<int, AccessControlEntityLinkState> _cardCache = new Dictionary<int, AccessControlEntityLinkState>();

        private readonly Dictionary<int, AccessControlEntityLinkState> _userCache = new Dictionary<int, AccessControlEntityLinkState>();

        private readonly Dictionary<int, AccessControlEntityLinkState> _groupCache = new Dictionary<int, AccessControlEntityLinkState>();

        internal AccessControlMapChecker(AccessControlVersionMap map, long fromVersion, string treePath)
        {
            this._map = map;
            this.FromVersion = fromVersion;
            this.NodeTreePath = treePath;
        }

        public string NodeTreePath { get; private set; }

        public long FromVersion { get; private set; }

        /// <summary>
        /// Creates an empty cache entry on first sight, or returns the cached current answer. An
        /// unknown or deleted card is unlinked; otherwise the answer is whatever IsUserLinked gives
        /// for the card's user.
        /// </summary>
        private bool IsCardLinked(int cardPk)
        {
            AccessControlEntityLinkState state = _cardCache.ContainsKey(cardPk) ? _cardCache[cardPk] : null;
            if (state == null)
            {
                state = new AccessControlEntityLinkState(null, null);
                _cardCache[cardPk] = state;
            }
            else
            {
                if (state.IsLinked != null)
                {
                    return state.IsLinked.Value;
                }
            }

            var card = _map.Card(cardPk);
            if (card != null)
            {
                state.IsLinked = !card.IsDeleted && this.IsUserLinked(card.UserPk);
            }
            else
            {
                state.IsLinked = false;
            }

            return state.IsLinked.Value;
        }

        /// <summary>
        /// Past-state counterpart of IsCardLinked, filling only the WasLinked half of the shared
        /// cache entry.
        /// </summary>
        private bool WasCardLinked(int cardPk)
        {
            AccessControlEntityLinkState state = _cardCache.ContainsKey(cardPk) ? _cardCache[cardPk] : null;
            if (state == null)
            {
                state = new AccessControlEntityLinkState(null, null);
                _cardCache[cardPk] = state;
            }
            else
            {
                if (state.WasLinked != null)
                {
                    return state.WasLinked.Value;
                }
            }

            var card = _map.Card(cardPk);
            if (card != null)
            {
                // Example with FromVersion 10: a card created at 8 and deleted with UpdateVersion
                // 12 still counts, because it existed at 10. A card created at 11 does not count,
                // and neither does one deleted with UpdateVersion 9. The user must also have been
                // linked at 10.
                state.WasLinked = card.CreateVersion <= this.FromVersion && (!card.IsDeleted || card.UpdateVersion > this.FromVersion) && this.WasUserLinked(card.UserPk);
            }
            else
            {
                state.WasLinked = false;
            }

            return state.WasLinked.Value;
        }

        /// <summary>
        /// True when any non-deleted access-group-user row of this user points at a linked group. A
        /// user with no rows is unlinked.
        /// </summary>
        private bool IsUserLinked(int userPk)
        {
            AccessControlEntityLinkState state = _userCache.ContainsKey(userPk) ? _userCache[userPk] : null;
            if (state == null)
            {
                state = new AccessControlEntityLinkState(null, null);
                _userCache[userPk] = state;
            }
            else
            {
                if (state.IsLinked != null)
                {
                    return state.IsLinked.Value;
                }
            }

            var users = _map.AccessGroupUserByUser(userPk);
            // Any stops at the first linked group, so later groups are neither evaluated nor
            // cached by this call.
            state.IsLinked = users.Any(agu => !agu.IsDeleted && this.IsAccessGroupLinked(agu.GroupPk));

            return state.IsLinked.Value;
        }

        private bool WasUserLinked(int userPk)
        {
            AccessControlEntityLinkState state = _userCache.ContainsKey(userPk) ? _userCache[userPk] : null;
            if (state == null)
            {
                state = new AccessControlEntityLinkState(null, null);
                _userCache[userPk] = state;
            }
            else
            {
                if (state.WasLinked != null)
                {
                    return state.WasLinked.Value;
                }
            }

            var users = _map.AccessGroupUserByUser(userPk);
            // Applies the same version window as cards to each access-group-user row, then checks
            // the group's past state.
            state.WasLinked = users.Any(agu => agu.CreateVersion <= this.FromVersion && (!agu.IsDeleted || agu.UpdateVersion > this.FromVersion) && this.WasAccessGroupLinked(agu.GroupPk));

            return state.WasLinked.Value;
        }

        /// <summary>
        /// A group is linked when any live member's TreePath starts with NodeTreePath, so members
        /// at the node itself or anywhere below it count.
        /// </summary>
        private bool IsAccessGroupLinked(int groupPk)
        {
            AccessControlEntityLinkState state = _groupCache.ContainsKey(groupPk) ? _groupCache[groupPk] : null;
            if (state == null)
            {
                state = new AccessControlEntityLinkState(null, null);
                _groupCache[groupPk] = state;
            }
            else
            {
                if (state.IsLinked != null)
                {
                    return state.IsLinked.Value;
                }
            }

            var members = _map.AccessGroupMemberByGroup(groupPk);
            state.IsLinked = members.Any(agm => !agm.IsDeleted && agm.TreePath.StartsWith(this.NodeTreePath));

            return state.IsLinked.Value;
        }

        private bool WasAccessGroupLinked(int groupPk)
        {
            AccessControlEntityLinkState state = _groupCache.ContainsKey(groupPk) ? _groupCache[groupPk] : null;
            if (state == null)
            {
                state = new AccessControlEntityLinkState(null, null);
                _groupCache[groupPk] = state;
            }
            else
            {
                if (state.WasLinked != null)
                {
                    return state.WasLinked.Value;
                }
            }

            var members = _map.AccessGroupMemberByGroup(groupPk);
            // The prefix test and the version window apply together: the member must have existed
            // at FromVersion, lay under the node, and not yet have been deleted at that version.
            state.WasLinked = members.Any(agm => agm.CreateVersion <= this.FromVersion && agm.TreePath.StartsWith(this.NodeTreePath) && (!agm.IsDeleted || agm.UpdateVersion > this.FromVersion));

            return state.WasLinked.Value;
        }

        /// <summary>
        /// Entry point that dispatches on entity type. Any type other than the three handled here
        /// yields false.
        /// </summary>
        public bool IsLinked(AccessControlEntityType entityType, int entityPk)
        {
            switch (entityType)
            {
                case AccessControlEntityType.AccessGroup:
                    return this.IsAccessGroupLinked(entityPk);
                case AccessControlEntityType.User:
                    return this.IsUserLinked(entityPk);
                case AccessControlEntityType.Card:
                    return this.IsCardLinked(entityPk);
            }

            return false;
        }

        public bool WasLinked(AccessControlEntityType entityType, int entityPk)
        {
            switch (entityType)
            {
                case AccessControlEntityType.AccessGroup:
                    return this.WasAccessGroupLinked(entityPk);
                case AccessControlEntityType.User:
                    return this.WasUserLinked(entityPk);
                case AccessControlEntityType.Card:
                    return this.WasCardLinked(entityPk);
            }

            return false;
        }

        /// <summary>
        /// Holds the two memoized answers for one entity. Both start null, and each is filled
        /// independently by the Is* or Was* lookup.
        /// </summary>
        private class AccessControlEntityLinkState
        {
            internal AccessControlEntityLinkState(bool? stateIsLinked, bool? stateWasLinked)
            {
                this.IsLinked = stateIsLinked;
                this.WasLinked = stateWasLinked;
            }

            internal bool? IsLinked { get; set; }

            internal bool? WasLinked { get; set; }
        }
    }
}
