/*
 * Collects access control changes for one version, keeping at most one change per entity and per
 * entity type. When the same entity is changed again, the stored change keeps whichever ChangeType
 * compares lower. Build flattens everything into an AccessControlChangeSet stamped with the
 * version given at construction.
 */
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.AccessControl.Manager
{
    internal class ChangeSetBuilder
    {
        private readonly long _version;

        private readonly Dictionary<int, AccessControlChange> _cardChanges;
        private readonly Dictionary<int, AccessControlChange> _userChanges;
        private readonly Dictionary<int, AccessControlChange> _groupChanges;

        public ChangeSetBuilder(long version)
        {
            _version = version;
            _cardChanges = new Dictionary<int, AccessControlChange>();
            _userChanges = new Dictionary<int, AccessControlChange>();
            _groupChanges = new Dictionary<int, AccessControlChange>();
        }

        /// <summary>
        /// Lowers changeInfo's ChangeType to changeType when the new value compares lower, which is
        /// the same rule MergeChange applies.
        /// </summary>
        private void MergeChangeType(AccessControlChange changeInfo, AccessControlChangeType changeType)
        {
            if (changeInfo.ChangeType > changeType)
            {
                changeInfo.ChangeType = changeType;
            }
        }

        /// <summary>
        /// The first change for an entity is stored as is. A later change for it can only lower the
        /// stored ChangeType, and its other fields are dropped. For example, if the stored type
        /// compares higher than the new one it is replaced; otherwise the stored type stays.
        /// </summary>
        private void MergeChange(Dictionary<int, AccessControlChange> changes, AccessControlChange changeInfo)
        {
            AccessControlChange existingChange;
            if (changes.TryGetValue(changeInfo.EntityPk, out existingChange) && existingChange != null)
            {
                if (existingChange.ChangeType > changeInfo.ChangeType)
                {
                    existingChange.ChangeType = changeInfo.ChangeType;
                }
            }
            else
            {
                changes.Add(changeInfo.EntityPk, changeInfo);
            }
        }

        public void ChangeCard(int cardPk, AccessControlChangeType changeType)
        {
            this.MergeChange(_cardChanges, new AccessControlChange()
            {
                EntityPk = cardPk,
                ChangeType = changeType,
                EntityType = AccessControlEntityType.Card
            });
        }

        public void ChangeUser(int userPk, AccessControlChangeType changeType)
        {
            this.MergeChange(_userChanges, new AccessControlChange()
            {
                EntityPk = userPk,
                ChangeType = changeType,
                EntityType = AccessControlEntityType.User
            });
        }

        public void ChangeGroup(int groupPk, AccessControlChangeType changeType)
        {
            this.MergeChange(_groupChanges, new AccessControlChange()
            {
                EntityPk = groupPk,
                ChangeType = changeType,
                EntityType = AccessControlEntityType.AccessGroup
            });
        }

        /// <summary>
        /// Emits groups first, then users, then cards. Within each type the order follows
        /// dictionary enumeration.
        /// </summary>
        public AccessControlChangeSet Build()
        {
            // Presized to the total count so the three AddRange calls do not grow the list.
            var changes = new List<AccessControlChange>(_cardChanges.Count + _userChanges.Count + _groupChanges.Count);
            changes.AddRange(_groupChanges.Values);
            changes.AddRange(_userChanges.Values);
            changes.AddRange(_cardChanges.Values);

            return new AccessControlChangeSet(changes, _version);
        }
    }
}
