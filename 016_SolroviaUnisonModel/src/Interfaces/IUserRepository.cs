/*
 * Repository for User entities that combines the add, query, update and mark-delete contracts with
 * operations on a user's access and cards. Access groups are linked through AccessGroupUser
 * records, either without a time limit, with one UTC validity window, or with a list of
 * TimeDuration periods plus an owner node and owner data. Personal access to a single node is
 * managed through AccessGroupMember records instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IUserRepository : IAddRepository<User>,
        IQueryRepository<User>,
        IUpdateRepository<User>,
        IMarkDeleteRepository<User>
    {
        IQueryable<User> GetUsersByDriverId(
            Int32 driverPk);

        AccessGroupUser LinkAccessGroupToUser(
            User user,
            AccessGroup accessGroup);

        AccessGroupUser LinkAccessGroupToUser(
            User user,
            AccessGroup accessGroup,
            DateTime utcValidFrom,
            DateTime utcValidUntil);

        AccessGroupUser LinkAccessGroupToUser(
            User user,
            AccessGroup accessGroup,
            List<TimeDuration> validDates,
            Node ownerNode,
            String ownerData);

        void UnlinkAccessGroupFromUser(
            User user,
            AccessGroup accessGroup);

        /// <summary>
        /// Arguments left out arrive as default(DateTime), which is DateTime.MinValue, and as null
        /// for the schedule keys, so implementations see those values for anything omitted.
        /// </summary>
        AccessGroupMember AddPersonalAccess(
            User user,
            int accessNodeId,
            DateTime validFromUtc = default,
            DateTime validUntilUtc = default,
            int? accessScheduleInPk = default,
            int? accessScheduleOutPk = default);

        void UpdatePersonalAccess(
            AccessGroupMember member);

        void RemovePersonalAccess(
            AccessGroupMember member);
            
        /// <summary>
        /// The per-user lookups below come in pairs, one taking entities and one taking Int32 keys,
        /// for callers that have not loaded the User or CardProfile.
        /// </summary>
        IList<Card> GetAllCardsForAllUsers();

        IList<Card> GetAllCardsForUser(
            User user);

        IList<Card> GetAllCardsForUser(
            Int32 userPk);

        IList<Card> GetAllCardsWithCardProfileForUser(
            User user,
            CardProfile cardProfile);

        IList<Card> GetAllCardsWithCardProfileForUser(
            Int32 userPk,
            Int32 cardProfilePk);
    }
}
