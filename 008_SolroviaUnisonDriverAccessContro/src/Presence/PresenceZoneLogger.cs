/*
 * Records presence-zone entries and exits for a card read at a door. LogPresence loads the door's
 * non-deleted zone memberships, then uses the reader side to pick each membership's in or out
 * function, which decides whether the card's user enters or leaves that zone. EnterZone and
 * ExitZone each open their own data context, update the zone's user rows, add a log row built by
 * GetPresenceLog and save at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Driver.AccessControl.Manager;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.AccessControl.Presence
{
    internal class PresenceZoneLogger : IPresenceZoneLogger
    {
        /// <summary>
        /// Codes compared against the stored InFunction and OutFunction values through int casts.
        /// Only the Entrance and Exit codes, with or without AP, trigger any action; all other
        /// codes are ignored.
        /// </summary>
        private enum PresenceZoneMemberType
        {
            None = 0,
            Entrance = 1,
            Exit = 2,
            External = 3,
            Internal = 4,
            EntranceWithAP = 5,
            ExitWithAP = 6,
        }

        private readonly IUnisonDataContextFactory _contextFactory;

        public PresenceZoneLogger(IUnisonDataContextFactory contextFactory)
        {
            this._contextFactory = contextFactory;
        }

        public void LogPresence(int doorPk, Model.Entities.Card card, bool inReader, DateTime dateTime)
        {
            List<PresenceZoneMember> zoneMembers;
            // The memberships are materialized and this context is disposed before any zone
            // update, each of which opens a fresh context.
            using (var dataContext = this._contextFactory.NewContext())
            {
                zoneMembers = dataContext.PresenceZoneMembers.Where(pzm => pzm.DoorEnv_fk == doorPk && !pzm.IsDeleted).ToList();
            }

            foreach (var member in zoneMembers)
            {
                // inReader selects the in function, otherwise the out function. The entrance check
                // runs first, so a membership causes at most one action per read.
                if (
                    (inReader && ((int)member.InFunction == (int)PresenceZoneMemberType.Entrance || (int)member.InFunction == (int)PresenceZoneMemberType.EntranceWithAP))
                    || (!inReader && ((int)member.OutFunction == (int)PresenceZoneMemberType.Entrance || (int)member.OutFunction == (int)PresenceZoneMemberType.EntranceWithAP))
                    )
                {
                    this.EnterZone(member.PresenceZone_fk, card, dateTime);
                }
                else if (
                    (inReader && ((int)member.InFunction == (int)PresenceZoneMemberType.Exit || (int)member.InFunction == (int)PresenceZoneMemberType.ExitWithAP))
                    || (!inReader && ((int)member.OutFunction == (int)PresenceZoneMemberType.Exit || (int)member.OutFunction == (int)PresenceZoneMemberType.ExitWithAP))
                    )
                {
                    this.ExitZone(member.PresenceZone_fk, card, dateTime);
                }
            }
        }

        private void EnterZone(int zonePk, Model.Entities.Card card, DateTime dateTime)
        {
            using (var dataContext = _contextFactory.NewContext())
            {
                // An entrance is skipped when the user already has a non-deleted row in the zone,
                // so repeated reads add no duplicate rows or logs.
                var existingUser = dataContext.PresenceZoneUsers.Any(x => x.PresenceZone_fk == zonePk && x.User_fk == card.UserFk && !x.IsDeleted);
                if (existingUser == false)
                {
                    var zone = dataContext.PresenceZones.FirstOrDefault(p => p.Pk == zonePk);
                    zone.PresenceZoneUsers.Add(new PresenceZoneUser { PresenceZone_fk = zone.Pk, User_fk = card.UserFk, EntranceTime = dateTime });

                    var dataLog = GetPresenceLog(zone, card, dateTime);
                    // Entrance logs use AccessType 0, overriding the default of 1 that exit logs
                    // keep.
                    dataLog.AccessType = 0;
                    dataContext.PresenceZoneLogs.Add(dataLog);
                    dataContext.SaveChanges();
                }
            }
        }

        private void ExitZone(int zonePk, Model.Entities.Card card, DateTime dateTime)
        {
            using (var dataContext = _contextFactory.NewContext())
            {
                var zone = dataContext.PresenceZones.FirstOrDefault(p => p.Pk == zonePk);
                // Only the first active row for the user is closed. If the user is not in the
                // zone, nothing is saved or logged.
                var presenceZoneUser = zone.PresenceZoneUsers.FirstOrDefault(x => x.User_fk == card.UserFk && !x.IsDeleted);
                if (presenceZoneUser != null)
                {
                    // The row is soft-deleted, which frees the user to enter again, since
                    // EnterZone only looks for non-deleted rows.
                    presenceZoneUser.IsDeleted = true;

                    var dataLog = GetPresenceLog(zone, card, dateTime);
                    dataContext.PresenceZoneLogs.Add(dataLog);
                    dataContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Copies names as well as keys into the log, reading zone.Node and card.User, so both must
        /// be loaded or loadable when this runs. Operator fields are fixed at 0 and empty.
        /// </summary>
        private PresenceZoneLog GetPresenceLog(PresenceZone zone, Model.Entities.Card card, DateTime dateTime)
        {
            var dataLog = new PresenceZoneLog
            {
                PresenceZonePK = zone.Pk,
                PresenceZoneName = zone.Node.FullName,
                UserPK = card.UserFk,
                UserName = card.User.Name,
                CardPK = card.Pk,
                CardName = card.Name,
                AccessType = 1,
                OperatorPK = 0,
                OperatorName = string.Empty,
                AccessDate = dateTime,
            };
            return dataLog;
        }
    }
}
