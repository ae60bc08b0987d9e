/*
 * Reads and changes users, their cards and their access rights through the data context, on top of
 * a generic User repository. Query eagerly loads each user's related data, and the version
 * filters, the personal-access query and the driver lookup all build on it. Linking methods attach
 * the user, then add AccessGroupUser, AccessGroup, AccessGroupMember and AccessGroupUserDate
 * objects to its collections. Unlinking and removal only set IsDeleted.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlTypes;
using System.Linq;
using System.Linq.Expressions;
using Solrovia.Unison.Data.Extensions;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Support;

namespace Solrovia.Unison.Data.Repositories
{
    public class UserRepository : FullRepositoryBase<User>, IUserRepository
    {
        public UserRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true) : base(dbContext, allowProxyCreation)
        {
        }

        /// <summary>
        /// Every query in this class starts here, so each user comes with its cards and their
        /// profiles, its internal access groups down to members and access nodes, and its bitmaps.
        /// Removing an Include changes what every caller receives.
        /// </summary>
        public override IQueryable<User> Query()
        {
            return base.Query()
                .Include(user => user.Cards.Select(card => card.CardProfile))
                .Include(user => user.InternalAccessGroups.Select(accessGroup => accessGroup.AccessGroupMembers
                    .Select(accessGroupMember => accessGroupMember.InternalAccessNode)))
                .Include(user => user.UserBitmaps);
        }

        /// <summary>
        /// A user counts as changed when its own Version, or that of any card, card profile,
        /// internal group member or bitmap, is above fromVersion. For example, with fromVersion 10,
        /// a user at Version 5 that has a card at Version 12 matches.
        /// </summary>
        public override IQueryable<User> ChangesSince(long fromVersion)
        {
            return Query().Where(user => user.Version > fromVersion 
                          || user.Cards.Any(card => card.Version > fromVersion || card.CardProfile.Version > fromVersion)
                          || user.InternalAccessGroups.Any(accessGroup => accessGroup.AccessGroupMembers.Any(member => member.Version > fromVersion))
                          || user.UserBitmaps.Any(bitMap => bitMap.Version > fromVersion));
        }

        /// <summary>
        /// Applies the same test to the half-open range (fromVersion, toVersion]. Because
        /// &amp;&amp; binds tighter than ||, each pair of bounds stays together. With 10 and 20,
        /// Version 20 matches and Version 10 does not.
        /// </summary>
        public override IQueryable<User> ChangesSince(long fromVersion, long toVersion)
        {
            return Query().Where(user => user.Version > fromVersion && user.Version <= toVersion
                           || user.Cards.Any(card => card.Version > fromVersion && card.Version <= toVersion || card.CardProfile.Version > fromVersion && card.CardProfile.Version <= toVersion)
                           || user.InternalAccessGroups.Any(accessGroup => accessGroup.AccessGroupMembers.Any(member => member.Version > fromVersion && member.Version <= toVersion))
                           || user.UserBitmaps.Any(userBitMap => userBitMap.Version > fromVersion && userBitMap.Version <= toVersion));
        }

        /// <summary>
        /// Uses the SqlDateTime bounds, so the link has no practical time limit and the dates still
        /// fit a SQL Server datetime column.
        /// </summary>
        public AccessGroupUser LinkAccessGroupToUser(User user, AccessGroup accessGroup)
        {
            return LinkAccessGroupToUser(user, accessGroup, (DateTime)SqlDateTime.MinValue, (DateTime)SqlDateTime.MaxValue);
        }

        /// <summary>
        /// Each call adds a new link without looking for an existing one, unlike the TimeDuration
        /// overload. It sets both the foreign keys and the User navigation, and leaves the manual
        /// dates at the full range.
        /// </summary>
        public AccessGroupUser LinkAccessGroupToUser(User user, AccessGroup accessGroup, DateTime utcValidFrom, DateTime utcValidUntil)
        {
            Attach(DbSet, user);
            var agu = new AccessGroupUser { UserFk = user.Pk, User = user, 
                AccessGroupFk = accessGroup.Pk, 
                ValidFromUtc = utcValidFrom, ValidUntilUtc = utcValidUntil,
                ManualValidFromUtc = (DateTime)SqlDateTime.MinValue, ManualValidUntilUtc = (DateTime)SqlDateTime.MaxValue
            };
            user.AccessGroupUsers.Add( agu );
            return agu;
        }

        public AccessGroupUser LinkAccessGroupToUser(User user, AccessGroup accessGroup,
            List<TimeDuration> validDates, Node ownerNode, string ownerData)
        {
            // An empty list gives an unlimited link, and ownerNode and ownerData are then not
            // used.
            if (!validDates.Any())
                return LinkAccessGroupToUser(user, accessGroup, (DateTime)SqlDateTime.MinValue, (DateTime)SqlDateTime.MaxValue);

            // Reuses the user's live link to this group if there is one; every duration then
            // becomes a date row on that link.
            var agu = user.AccessGroupUsers.FirstOrDefault(x => x.AccessGroupFk == accessGroup.Pk && !x.IsDeleted);
            if (agu == null)
            {
                Attach(DbSet, user);
                // A new link takes the first duration as both its automatic and its manual
                // validity.
                agu = new AccessGroupUser
                {
                    UserFk = user.Pk,
                    User = user,
                    AccessGroupFk = accessGroup.Pk,
                    ValidFromUtc = validDates[0].From,
                    ValidUntilUtc = validDates[0].To,
                    ManualValidFromUtc = validDates[0].From,
                    ManualValidUntilUtc = validDates[0].To
                };
                user.AccessGroupUsers.Add(agu);

                if (validDates.Count <= 1)
                    return agu;

                // This changes the caller's list. With three durations and no existing link, the
                // link gets the first one and the other two become AccessGroupUserDate rows.
                validDates.RemoveAt(0);
            }

            AddAccessGroupUserDates(user, agu, validDates, ownerNode, ownerData);

            return agu;
        }

        public void UnlinkAccessGroupFromUser(User user, AccessGroup accessGroup)
        {
            Attach(DbSet, user);
            // Marks every live link between this user and group as deleted, and the rows stay. The
            // query runs against the context, not the user's loaded collection.
            foreach (var obj in UnisonDataContext.AccessGroupUsers.NotDeleted().Where(agu => agu.UserFk == user.Pk && agu.AccessGroupFk == accessGroup.Pk))
            {
                obj.IsDeleted = true;
            }
        }

        /// <summary>
        /// The (int?) cast makes the join key match the nullable PrivateUserFk. An unknown or
        /// deleted user gives an empty result.
        /// </summary>
        public IQueryable<AccessGroupMember> GetPersonalAccess(User user)
        {
            // Personal access is the members of groups whose PrivateUserFk points at a user; only
            // members belonging to the given live user are returned.
            return from u in Query().NotDeleted() where u.Pk == user.Pk join accessGroup in UnisonDataContext.AccessGroups.NotDeleted() on (int?)u.Pk equals accessGroup.PrivateUserFk join accessGroupMember in UnisonDataContext.AccessGroupMembers.NotDeleted() on accessGroup.Pk equals accessGroupMember.AccessGroupFk select accessGroupMember;
        }

        public AccessGroupMember AddPersonalAccess(User user, int accessNodeId, DateTime validFromUtc, DateTime validUntilUtc,
            int? accessScheduleInPk, int? accessScheduleOutPk)
        {
            // A Pk equal to default means the user has no key yet, so it is not attached.
            if (user.Pk != default)
            {
                Attach(DbSet, user);
            }

            validFromUtc = validFromUtc.MinIfDefault().AsSqlDateTime();
            validUntilUtc = validUntilUtc.MaxIfDefault().AsSqlDateTime();

            var member = new AccessGroupMember
            {
                AccessNodeFk = accessNodeId,
                TimeTableInFk = accessScheduleInPk,
                TimeTableOutFk = accessScheduleOutPk,
                ValidFromUtc = validFromUtc,
                ValidUntilUtc = validUntilUtc
            };

            // The private group is the user's live internal group whose PrivateUserFk equals the
            // user's key. If there is none, a new group is made with a GUID name and the user's
            // folder and segmentation profile.
            var group = user.InternalAccessGroups.NotDeleted().FirstOrDefault(ag => ag.PrivateUserFk == user.Pk) ?? new AccessGroup
            {
                Name = Guid.NewGuid().ToString(),
                FolderFk = user.FolderFk,
                SegmentationProfileFk = user.SegmentationProfileFk,
                Description = string.Empty
            };
            group.AccessGroupMembers.Add(member);
            // Only a newly made group lacks PrivateUserFk, because a group that was found matched
            // on it. The new group is tied to the user and linked by an AccessGroupUser with
            // unlimited dates. The link refers to the group by navigation because the group has no
            // key yet.
            if (!group.PrivateUserFk.HasValue)
            {
                group.PrivateUserFk = user.Pk;
                user.InternalAccessGroups.Add(group);
                user.AccessGroupUsers.Add(new AccessGroupUser
                {
                    InternalAccessGroup = group,
                    UserFk = user.Pk,
                    ValidFromUtc = (DateTime)SqlDateTime.MinValue,
                    ValidUntilUtc = (DateTime)SqlDateTime.MaxValue,
                    ManualValidFromUtc = (DateTime)SqlDateTime.MinValue,
                    ManualValidUntilUtc = (DateTime)SqlDateTime.MaxValue
                });
            }

            return member;
        }

        public void UpdatePersonalAccess(AccessGroupMember member)
        {
            Update(UnisonDataContext.Set<AccessGroupMember>(), member);
        }

        public void RemovePersonalAccess(AccessGroupMember member)
        {
            // The member is attached and then marked deleted, not removed.
            Attach(UnisonDataContext.Set<AccessGroupMember>(), member);
            member.IsDeleted = true;
        }

        /// <summary>
        /// Users that one of their (not deleted) access groups lets into a node of the driver's
        /// device.
        /// </summary>
        public IQueryable<User> GetUsersByDriverId(int driverPk)
        {
            // Counts only live links and live members, and matches the driver by the access node's
            // DeviceFk.
            return Query().Where(user => user.AccessGroupUsers.Any(agu => !agu.IsDeleted
                && agu.InternalAccessGroup.AccessGroupMembers.Any(member => !member.IsDeleted && member.InternalAccessNode.DeviceFk == driverPk)));
        }

        public IList<Card> GetAllCardsForAllUsers()
        {
            // Loads every non-deleted card with its user into memory. Unlike the per-user methods,
            // it does not check whether the user is deleted.
            return UnisonDataContext.Cards.Include(c => c.User).Where(c => !c.IsDeleted).ToList();
        }

        public IList<Card> GetAllCardsForUser(User user)
        {
            return GetAllCardsForUser(user.Pk);
        }

        public IList<Card> GetAllCardsForUser(int userPk)
        {
            // Leaves out the cards of a soft-deleted user, so such a user gets an empty list.
            return UnisonDataContext.Cards.NotDeleted().Where(c => (c.User.Pk == userPk && !c.User.IsDeleted)).Include(c => c.User).ToList();
        }

        public IList<Card> GetAllCardsWithCardProfileForUser(User user, CardProfile cardProfile)
        {
            return GetAllCardsWithCardProfileForUser(user.Pk, cardProfile.Pk);
        }

        public IList<Card> GetAllCardsWithCardProfileForUser(int userPk, int cardProfilePk)
        {
            // Also leaves out cards whose profile is soft-deleted.
            return
                UnisonDataContext.Cards.NotDeleted()
                    .Where(c => (c.User.Pk == userPk && !c.User.IsDeleted && c.CardProfile.Pk == cardProfilePk && !c.CardProfile.IsDeleted))
                    .Include(c => c.User)
                    .Include(c => c.CardProfile).ToList();
        }

        /// <summary>
        /// Adds one AccessGroupUserDate per duration, each with the same owner node and owner data.
        /// An empty list adds nothing.
        /// </summary>
        private void AddAccessGroupUserDates(User user, AccessGroupUser accessGroupUser,
            List<TimeDuration> validDates, Node ownerNode, string ownerData)
        {
            Attach(DbSet, user);
            foreach (var date in validDates)
            {
                var agud = new AccessGroupUserDate
                {
                    AccessGroupUser = accessGroupUser,
                    ValidFrom = date.From,
                    ValidUntil = date.To,
                    OwnerNode = ownerNode,
                    OwnerData = ownerData
                };
                accessGroupUser.AccessGroupUserDates.Add(agud);
            }
        }
    }
}
