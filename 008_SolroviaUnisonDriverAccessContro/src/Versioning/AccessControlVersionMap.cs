/*
 * Holds in memory the latest known version of each user, card, group-user link, group member and
 * group, keyed by Pk. Card and link entries also have secondary indexes by user or group Pk.
 * AddOrUpdate routes an entity by its runtime type to the matching dictionary and keeps whichever
 * entry has the higher UpdateVersion. It then raises the map-wide Version to at least that value
 * with a lock-free compare-and-swap. FromVersion queries list entries changed after a given
 * version, and the lookups return single entries by Pk or groups of entries by user or group.
 */
using Solrovia.Unison.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Solrovia.Unison.Driver.AccessControl.Versioning
{
    internal class AccessControlVersionMap
    {
        /// <summary>
        /// Highest UpdateVersion seen; it only grows through InterlockedMaximum. Version reads it
        /// with Interlocked.Read so the 64-bit value is read atomically even in a 32-bit process.
        /// </summary>
        private long _version;
        private readonly SynchronizedIndexedDictionary<int, UserVersion> _userInfo;
        private readonly SynchronizedIndexedDictionary<int, CardVersion> _cardInfo;
        private readonly SynchronizedIndexedDictionary<int, AccessGroupUserVersion> _accessGroupUserInfo;
        private readonly SynchronizedIndexedDictionary<int, AccessGroupMemberVersion> _accessGroupMemberInfo;
        private readonly SynchronizedIndexedDictionary<int, AccessGroupVersion> _accessGroupInfo;

        public List<CardVersion> CardsFromVersion(long fromVersion)
        {
            // fromVersion 0 means a full listing; otherwise the bound is exclusive, so fromVersion
            // 5 returns entries with UpdateVersion 6 or more. Deleted entries are not filtered
            // out, and the other FromVersion methods work the same way.
            return _cardInfo.Values.Where(c => fromVersion == 0 || c.UpdateVersion > fromVersion).ToList();
        }

        public List<UserVersion> UsersFromVersion(long fromVersion)
        {
            return _userInfo.Values.Where(c => fromVersion == 0 || c.UpdateVersion > fromVersion).ToList();
        }

        public List<AccessGroupUserVersion> AccessGroupUsersFromVersion(long fromVersion)
        {
            return _accessGroupUserInfo.Values.Where(c => fromVersion == 0 || c.UpdateVersion > fromVersion).ToList();
        }

        public List<AccessGroupMemberVersion> AccessGroupMembersFromVersion(long fromVersion)
        {
            return _accessGroupMemberInfo.Values.Where(c => fromVersion == 0 || c.UpdateVersion > fromVersion).ToList();
        }

        public List<AccessGroupVersion> AccessGroupsFromVersion(long fromVersion)
        {
            return _accessGroupInfo.Values.Where(c => fromVersion == 0 || c.UpdateVersion > fromVersion).ToList();
        }

        public AccessControlVersionMap()
        {
            _userInfo = new SynchronizedIndexedDictionary<int, UserVersion>();

            // The UserPk index serves CardByUser. The link and member maps get UserPk and GroupPk
            // indexes for the ByUser and ByGroup lookups below.
            _cardInfo = new SynchronizedIndexedDictionary<int, CardVersion>()
                .AddIndex(i => i.UserPk);

            _accessGroupUserInfo = new SynchronizedIndexedDictionary<int, AccessGroupUserVersion>()
                .AddIndex(i =>i.UserPk)
                .AddIndex(i => i.GroupPk);

            _accessGroupMemberInfo = new SynchronizedIndexedDictionary<int, AccessGroupMemberVersion>()
                .AddIndex(i => i.GroupPk);

            _accessGroupInfo = new SynchronizedIndexedDictionary<int, AccessGroupVersion>();

            _version = 0;
        }

        public long Version => Interlocked.Read(ref _version);

        public IDictionary<int, long> DatabaseVersions { get; set; }

        public EntityVersion AddOrUpdate(EntityVersion entity)
        {
            // The map-wide version is raised from result, not from the incoming entity. A null
            // result, for an unrecognised subclass, leaves it unchanged.
            var result = UpdateListing(entity);

            if (result != null)
            {
                UpdateVersion(result.UpdateVersion);
            }

            return result;
        }

        public void UpdateVersion(long newVersion)
        {
            InterlockedMaximum(ref _version, newVersion);
        }

        /// <summary>
        /// Reads the current value, stops if it is already at least rhs, otherwise tries to swap in
        /// rhs and retries if another thread changed the value in between. With lhs 8 and rhs 12
        /// the swap sets 12; had another thread set 15 first, the retry reads 15 and returns.
        /// </summary>
        private void InterlockedMaximum(ref long lhs, long rhs)
        {
            long assumed;
            do
            {
                assumed = Interlocked.Read(ref lhs);
                if (assumed >= rhs)
                    return;
            } while (Interlocked.CompareExchange(ref lhs, rhs, assumed) != assumed);
        }

        /// <summary>
        /// The update delegate keeps the incoming entity only when its UpdateVersion is strictly
        /// greater, so an equal version keeps the stored entry. Any other EntityVersion subclass
        /// falls through and yields null.
        /// </summary>
        private EntityVersion UpdateListing(EntityVersion entity)
        {
            var newUser = entity as UserVersion;
            if (newUser != null)
            {
                return _userInfo.AddOrUpdate(newUser.Pk, newUser, (pk, current) => newUser.UpdateVersion > current.UpdateVersion ? newUser : current);
            }

            var newCard = entity as CardVersion;
            if (newCard != null)
            {
                return _cardInfo.AddOrUpdate(newCard.Pk, newCard, (pk, current) => newCard.UpdateVersion > current.UpdateVersion ? newCard : current);
            }

            var newUGroup = entity as AccessGroupUserVersion;
            if (newUGroup != null)
            {
                return _accessGroupUserInfo.AddOrUpdate(newUGroup.Pk, newUGroup, (pk, current) => newUGroup.UpdateVersion > current.UpdateVersion ? newUGroup : current);
            }

            var newMGroup = entity as AccessGroupMemberVersion;
            if (newMGroup != null)
            {
                return _accessGroupMemberInfo.AddOrUpdate(newMGroup.Pk, newMGroup, (pk, current) => newMGroup.UpdateVersion > current.UpdateVersion ? newMGroup : current);
            }

            AccessGroupVersion newAGroup = entity as AccessGroupVersion;
            if (newAGroup != null)
            {
                return _accessGroupInfo.AddOrUpdate(newAGroup.Pk, newAGroup, (pk, current) => newAGroup.UpdateVersion > current.UpdateVersion ? newAGroup : current);
            }

            return null;
        }

        public UserVersion User(int pk)
        {
            _userInfo.TryGetValue(pk, out var user);
            return user;
        }

        public CardVersion Card(int pk)
        {
            _cardInfo.TryGetValue(pk, out var card);
            return card;
        }

        public AccessGroupUserVersion AccessGroupUser(int pk)
        {
            _accessGroupUserInfo.TryGetValue(pk, out var result);
            return result;
        }

        public AccessGroupMemberVersion AccessGroupMember(int pk)
        {
            _accessGroupMemberInfo.TryGetValue(pk, out var result);
            return result;
        }

        /// <summary>
        /// These lookups use the secondary indexes registered in the constructor, with the same key
        /// selectors.
        /// </summary>
        public IEnumerable<CardVersion> CardByUser(int userPk)
        {
            return _cardInfo.ValuesForIndex(i => i.UserPk, userPk);
        }

        public IEnumerable<AccessGroupUserVersion> AccessGroupUserByUser(int userPk)
        {
            return _accessGroupUserInfo.ValuesForIndex(i => i.UserPk, userPk);
        }

        public IEnumerable<AccessGroupUserVersion> AccessGroupUserByGroup(int groupPk)
        {
            return _accessGroupUserInfo.ValuesForIndex(i => i.GroupPk, groupPk);
        }

        public IEnumerable<AccessGroupMemberVersion> AccessGroupMemberByGroup(int groupPk)
        {
            return _accessGroupMemberInfo.ValuesForIndex(i => i.GroupPk, groupPk);
        }
    }
}
