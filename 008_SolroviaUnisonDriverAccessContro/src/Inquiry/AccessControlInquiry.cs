/*
 * Answers which nodes a card may access and when. Each lookup opens its own access control context
 * and finds the undeleted card and its user. It then maps the user's undeleted group memberships
 * and their undeleted members into AccessControlAccessGroup and AccessControlAccessMember objects.
 * Schedule keys are afterwards resolved to schedule objects from the schedule provider.
 * GetAllAccess joins shared groups with the personal group. GetDistinctAccess clips each member to
 * the member, group, user and caller windows, then merges entries that share a node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Schedules;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Support;
using IUnisonDataContextFactory = Solrovia.Unison.Model.Interfaces.IUnisonDataContextFactory;

namespace Solrovia.Unison.Driver.AccessControl.Inquiry
{
	internal class AccessControlInquiry : IAccessControlInquiry
    {
        private readonly Common.Schema.DriverSchema _schema;
        private readonly int _deviceTypeKey;
        private readonly IAccessControlContextFactory _accessControlContextFactory;
        /// <summary>
        /// Supplies every access schedule for SetSchedules and combines schedules when Merge joins
        /// two members for one node.
        /// </summary>
        private readonly IScheduleProvider scheduleProvider;
        private readonly IUnisonDataContextFactory _unisonDataContext;

        public AccessControlInquiry(
            Common.Schema.DriverSchema schema, 
            IDriverContextInfo driverInfo, 
            IAccessControlContextFactory contextFactory, 
            IUnisonDataContextFactory unisonDataContext,
            IScheduleProvider scheduleProvider)
        {
            _schema = schema;
            _deviceTypeKey = driverInfo.DriverTypePk;
            _accessControlContextFactory = contextFactory;
            _unisonDataContext = unisonDataContext;
            this.scheduleProvider = scheduleProvider;
        }

        public AccessControlAccessGroup GetPersonalAccess(Model.Entities.Card card)
        {
            // A null card gives null; otherwise the card is looked up again by Pk, so a deleted
            // card also gives null.
            return card == null ? null : GetPersonalAccess(card.Pk);
        }

		/// <summary>
		/// A personal group is one whose PrivateUserFk equals the card user's key. Only the first
		/// such membership is mapped. The result is null for a missing or deleted card, a card with
		/// no user, or a user with no personal group.
		/// </summary>
		public AccessControlAccessGroup GetPersonalAccess(int cardPk)
        {
            using (var context = _accessControlContextFactory.New())
            {
                var card = context.Cards.FirstOrDefault(c => c.Pk == cardPk && !c.IsDeleted);
                if (card == null) return null;

                var user = card.User;
                if (user == null) return null;

                var userAccesses = from agu in user.AccessGroupUsers
                    where !agu.IsDeleted && agu.InternalAccessGroup.PrivateUserFk == user.Pk && !agu.InternalAccessGroup.IsDeleted
                    select agu;

                // FirstOrDefault and the inner ToList materialise everything inside the using
                // block, so no lazy enumeration outlives the context.
                var result = userAccesses
                    .Select(agu => new AccessControlAccessGroup
                    {
                        Name = agu.InternalAccessGroup.Name,
                        AccessGroupPk = agu.AccessGroupFk,
                        IsPersonalAccess = true,
                        PersonalAccessUserPk = agu.UserFk,
                        ValidFrom = agu.ValidFromUtc,
                        ValidUntil = agu.ValidUntilUtc,
                        AccessMembers = agu.InternalAccessGroup.AccessGroupMembers
                            .Where(agm => !agm.IsDeleted)
                            .Select(agm => new AccessControlAccessMember
                            {
                                Name = agm.AccessNodeName,
                                NodePk = agm.AccessNodeFk,
                                ValidFrom = agm.ValidFromUtc,
                                ValidUntil = agm.ValidUntilUtc,
                                AccessScheduleInPk = agm.TimeTableInFk,
                                AccessScheduleOutPk = agm.TimeTableOutFk
                            })
                            .ToList()
                    })
                    .FirstOrDefault();

                // SetSchedules ignores a null group, so no check is needed here.
                SetSchedules(result);

                return result;
            }
        }

        public List<AccessControlAccessGroup> GetAccessGroups(Model.Entities.Card card)
        {
            // A null card gives an empty list here, while the Pk overload below returns null for a
            // missing card or user.
            return card == null ? new List<AccessControlAccessGroup>() : GetAccessGroups(card.Pk);
        }

		/// <summary>
		/// Only shared groups are read, those whose PrivateUserFk has no value. Each membership
		/// keeps its own ValidFrom and ValidUntil.
		/// </summary>
		public List<AccessControlAccessGroup> GetAccessGroups(int cardPk)
        {
            using (var context = _accessControlContextFactory.New())
            {
                var card = context.Cards.FirstOrDefault(c => c.Pk == cardPk && !c.IsDeleted);
                if (card == null) return null;

                var user = card.User;
                if (user == null) return null;

                var userAccesses = from agu in user.AccessGroupUsers
                    where !agu.IsDeleted && !agu.InternalAccessGroup.PrivateUserFk.HasValue && !agu.InternalAccessGroup.IsDeleted
                    select agu;

                var result = userAccesses
                    .Select(agu => new AccessControlAccessGroup
                    {
                        Name = agu.InternalAccessGroup.Name,
                        AccessGroupPk = agu.AccessGroupFk,
                        ValidFrom = agu.ValidFromUtc,
                        ValidUntil = agu.ValidUntilUtc,
                        AccessMembers = agu.InternalAccessGroup.AccessGroupMembers
                            .Where(agm => !agm.IsDeleted)
                            .Select(agm => new AccessControlAccessMember
                            {
                                Name = agm.AccessNodeName,
                                NodePk = agm.AccessNodeFk,
                                ValidFrom = agm.ValidFromUtc,
                                ValidUntil = agm.ValidUntilUtc,
                                AccessScheduleInPk = agm.TimeTableInFk,
                                AccessScheduleOutPk = agm.TimeTableOutFk
                            })
                            .ToList()
                    })
                    .ToList();

                SetSchedules(result);

                return result;
            }
        }

        public List<AccessControlAccessGroup> GetAllAccess(Model.Entities.Card card)
        {
            return card == null ? new List<AccessControlAccessGroup>() : GetAllAccess(card.Pk);
        }

		public List<AccessControlAccessGroup> GetAllAccess(int cardPk)
        {
            // Shared groups come first and the personal group, if any, is appended last; each
            // lookup opens its own context.
            var userAccesses = GetAccessGroups(cardPk);
            var personalAccess = GetPersonalAccess(cardPk);
            if (personalAccess != null)
                userAccesses.Add(personalAccess);

            return userAccesses;
        }

        public List<AccessControlAccessMember> GetDistinctAccess(Model.Entities.Card card, DateTimeOffset limitValidFrom = default(DateTimeOffset), 
            DateTimeOffset limitValidUntil = default(DateTimeOffset))
        {
            return card == null ? 
                new List<AccessControlAccessMember>() : 
                GetDistinctAccess(card.Pk, limitValidFrom, limitValidUntil);
        }

		public List<AccessControlAccessMember> GetDistinctAccess(int cardPk, DateTimeOffset limitValidFrom = default(DateTimeOffset), 
            DateTimeOffset limitValidUntil = default(DateTimeOffset))
        {
            var result = new List<AccessControlAccessMember>();
            DateTimeOffset cardUserPkValidFrom;
            DateTimeOffset cardUserPkValidUntil;

            // The context stays open only long enough to read the user's validity window;
            // GetAllAccess opens its own contexts afterwards.
            using (var context = _accessControlContextFactory.New())
            {
                var card = context.Cards.FirstOrDefault(c => c.Pk == cardPk && !c.IsDeleted);
                // A missing or deleted card, or a card with no user, gives an empty list.
                if (card == null) return result;

                var cardUserPk = card.User;
                if (cardUserPk == null) return result;

                cardUserPkValidFrom = cardUserPk.ValidFromUtc;
                cardUserPkValidUntil = cardUserPk.ValidUntilUtc;
            }

            // Fill in any asking boundaries
            limitValidFrom = limitValidFrom == default(DateTimeOffset) 
                ? DateTimeOffset.MinValue 
                : limitValidFrom;
            
            // The default value means "no limit" and is replaced by MinValue or MaxValue. With
            // both limits unset, the window covers all time until the user's own range narrows it.
            limitValidUntil = limitValidUntil == default(DateTimeOffset) 
                ? DateTimeOffset.MaxValue 
                : limitValidUntil;

            // This runs before the user's range is applied, so only the caller's own limits can
            // trigger it. Equal limits pass, but then no member survives, since each needs From
            // strictly before Until.
            if (limitValidFrom > limitValidUntil)
                throw new ArgumentException($"Valid From limit must be earlier than Valid Until limit (Valid From=<{limitValidFrom}>, Valid Until=<{limitValidUntil}>)");
            
            // The window is narrowed to the user's validity: limits 0–100 with the user valid
            // 20–60 give 20–60.
            limitValidFrom = limitValidFrom.MaxOf(cardUserPkValidFrom);
            limitValidUntil = limitValidUntil.MinOf(cardUserPkValidUntil);

            var accessGroups = GetAllAccess(cardPk);
            foreach (var accessGroup in accessGroups)
            {
                foreach (var accessMember in accessGroup.AccessMembers)
                {
                    // Clipping is applied to the Clone result, not to accessMember itself.
                    var am = (AccessControlAccessMember) accessMember.Clone();
                    // Each window is the overlap of the member's, the group membership's and the
                    // narrowed limit window: member 10–90, group 30–100 and limit 20–60 give
                    // 30–60.
                    am.ValidFrom = am.ValidFrom.MaxOf(accessGroup.ValidFrom).MaxOf(limitValidFrom);
                    am.ValidUntil = am.ValidUntil.MinOf(accessGroup.ValidUntil).MinOf(limitValidUntil);

                    // Empty or inverted windows are dropped before merging.
                    if (am.ValidFrom < am.ValidUntil)
                        result.Add(am);
                }
            }

            // Every later entry with the same NodePk is folded into entry i and removed.
            // Decrementing j keeps the element shifted into slot j from being skipped. The result
            // holds one entry per node, in first-seen order.
            for (var i = 0; i < result.Count; i++)
            {
                for (var j = i + 1; j < result.Count; j++)
                {
                    if (result[i].NodePk == result[j].NodePk)
                    {
                        result[i] = Merge(result[i], result[j]);
                        result.RemoveAt(j);
                        j--;
                    }
                }
            }

            // Merge intersects windows, so two valid entries can yield an empty one (10–30 with
            // 40–60 gives 40–30). Such entries are removed, and that node then has no entry at
            // all.
            result.RemoveAll(am => am.ValidFrom >= am.ValidUntil);

            return result;
        }

        /// <summary>
        /// If one argument is null, the other is returned; two nulls give null. Different NodePk
        /// values throw. Name and NodePk come from first, the schedule provider combines the in and
        /// out schedules, and the window is the intersection, which may be empty.
        /// </summary>
        public AccessControlAccessMember Merge(AccessControlAccessMember first, AccessControlAccessMember second)
        {
            if (first == null) return second;
            if (second == null) return first;

            if (first.NodePk != second.NodePk)
                throw new ArgumentException($"Merging AccessMembers must reference the same node (first node PK is <{first.NodePk}>, second node PK is <{second.NodePk}>).");

            var result = new AccessControlAccessMember
            {
                Name = first.Name,
                NodePk = first.NodePk,
                AccessScheduleIn = scheduleProvider.Merge(first.AccessScheduleIn, second.AccessScheduleIn),
                AccessScheduleOut = scheduleProvider.Merge(first.AccessScheduleOut, second.AccessScheduleOut),
                ValidFrom = first.ValidFrom.MaxOf(second.ValidFrom),
                ValidUntil = first.ValidUntil.MinOf(second.ValidUntil)
            };
            // The keys are taken from the merged schedules, so they stay null when the provider
            // returns no schedule.
            result.AccessScheduleInPk = result.AccessScheduleIn?.Pk;
            result.AccessScheduleOutPk = result.AccessScheduleOut?.Pk;

            return result;
        }

        private void SetSchedules(AccessControlAccessGroup accessGroup)
        {
            if (accessGroup == null)
                return;
            SetSchedules(new List<AccessControlAccessGroup> { accessGroup });
        }

        /// <summary>
        /// Loads all access schedules once per call and matches each member's in and out keys by
        /// Pk. A key with no match leaves that schedule null, and a member with no key keeps
        /// whatever schedule it had.
        /// </summary>
        private void SetSchedules(List<AccessControlAccessGroup> accessGroups)
        {
            if (accessGroups == null)
                return;
            var schedules = scheduleProvider.GetAccessSchedules();
            foreach (var agu in accessGroups)
                if (agu?.AccessMembers != null)
                    foreach (var accessMember in agu.AccessMembers)
                    {
                        if (accessMember.AccessScheduleInPk.HasValue)
                            accessMember.AccessScheduleIn = schedules.FirstOrDefault(x => x.Pk == accessMember.AccessScheduleInPk);
                        if (accessMember.AccessScheduleOutPk.HasValue)
                            accessMember.AccessScheduleOut = schedules.FirstOrDefault(x => x.Pk == accessMember.AccessScheduleOutPk);
                    }
        }
    }
}
