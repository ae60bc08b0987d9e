/*
 * Supplies card profile data for one node type's change handler task: the full list of live
 * profiles for a synchronize, and the profiles changed within a version range for an update. Each
 * read opens a new context inside a snapshot transaction and reports through newVersion the
 * highest row version it covered. Versions come from both profile and field rows, since a profile
 * counts as changed when any of its fields does.
 */
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Data;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.TaskManager;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Autofac;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using ChangeType = Solrovia.Unison.Driver.ChangeType;

namespace Solrovia.Unison.Driver.CardProfiles.Manager
{
    internal class CardProfileChangeHandlerTask<TNodeType> : BaseChangeHandlerTask<TNodeType, CardProfileInfo>
    {
        /// <summary>
        /// Static per closed generic type, so each node type logs to its own channel.
        /// </summary>
        private static readonly string _loggerChannelName = "Driver.CardProfiles CardProfileChangeHandlerTask<" + typeof(TNodeType).Name + ">";

        private readonly IUnisonDataContextFactory _contextFactory;
        private readonly CardProfileManager _manager;

        internal CardProfileChangeHandlerTask(
            IUnisonDataContextFactory dataContextFactory,
            CardProfileManager manager,
            IVersion version,
            INodeContextProvider contextAllocator,
            ILifetimeScope container,
            IDriverLogger logger,
            IDriverLevelCodeHandler handler) :
            base(version, logger.GetChannel(_loggerChannelName), handler, container, contextAllocator)
        {
            _contextFactory = dataContextFactory;
            _manager = manager;
        }

        protected override long ManagerVersion => _manager.ManagerVersion;
        protected override long DomainVersion => _manager.CardProfileVersion;

        protected override bool ProcessChanges(INodeContext nc, ref long newVersion)
        {
            return base.ProcessChanges<ICardProfileChangeHandler<TNodeType>>(nc, ref newVersion);
        }

        protected override IEnumerable<CardProfileInfo> GetSynchronizeList(ref long newVersion)
        {
            List<CardProfile> cardProfiles;

            using (var udt = UnisonDataTransaction.SnapshotFor(_contextFactory.NewContext()))
            {
                cardProfiles = udt.Context.CardProfiles.Include(c => c.CardProfileFields).ToList();
            }

            // Deleted profiles still raise the reported version even though they are filtered out
            // of the list.
            newVersion = MaxRowVersion(cardProfiles);

            return cardProfiles.Where(p => !p.IsDeleted).Select(BuildInfo);
        }

        /// <summary>
        /// On entry newVersion is the upper bound, and only rows versioned in (fromVersion,
        /// newVersion] count. The result is the highest version read, capped at that bound and
        /// never below fromVersion: fromVersion 10, bound 20 and rows up to 25 give 20, and no rows
        /// give 10.
        /// </summary>
        protected override ChangeSet<CardProfileInfo> GetChanges(long fromVersion, ref long newVersion)
        {
            // get changes upto the captured version 
			var safeMaxVersion = newVersion;
			
            List<int> updates;
            List<CardProfile> cardProfiles;

            using (var udt = UnisonDataTransaction.SnapshotFor(_contextFactory.NewContext()))
            {
                var context = udt.Context;
                updates = context.CardProfiles.Where(p => p.Version > fromVersion && p.Version <= safeMaxVersion).Select(p => p.Pk).ToList();
                // A field change pulls in its parent profile, so a profile with only field edits
                // is still reported.
                updates.AddRange(context.CardProfileFields.Where(f => f.Version > fromVersion && f.Version <= safeMaxVersion).Select(p => p.CardProfileFk));

                // Without this a profile changed both directly and through fields would be
                // reported twice.
                updates = updates.Distinct().ToList();

                cardProfiles = context.CardProfiles.Where(p => updates.Contains(p.Pk)).ToList();

                // Loads each profile's fields while the context is open, because MaxRowVersion and
                // BuildInfo read them after it closes.
                cardProfiles.ForEach(p => { p.CardProfileFields.ToList(); }); // bring in all fields as well
            }

            // calculate new max version
            newVersion = Math.Max(fromVersion, Math.Min(MaxRowVersion(cardProfiles), safeMaxVersion));

            var list = new List<Core.Change<CardProfileInfo>>(cardProfiles.Count);

            foreach (var p in cardProfiles)
            {
                ChangeType changeType;

                // Deletion wins over creation: a profile added and then deleted since fromVersion
                // is reported as Deleted.
                if (p.IsDeleted)
                {
                    changeType = ChangeType.Deleted;
                }
                else if (p.CreateVersion > fromVersion)
                {
                    changeType = ChangeType.Added;
                }
                else
                {
                    changeType = ChangeType.Updated;
                }

                list.Add(new Core.Change<CardProfileInfo>
                {
                    ChangeType = changeType,
                    ChangeData = BuildInfo(p)
                });
            }

            return new ChangeSet<CardProfileInfo>(list, newVersion);
        }

        /// <summary>
        /// Highest version over each profile and all its fields; e.g. a profile at 12 with fields
        /// at 15 and 9 gives 15, and no profiles gives 0.
        /// </summary>
        private long MaxRowVersion(IEnumerable<CardProfile> profiles)
        {
            long maxVersion = 0;

            foreach (var profile in profiles)
            {
                maxVersion = Math.Max(maxVersion, profile.Version);
                // account for any updates to fields as well
                if(profile.CardProfileFields.Any())
                {
                    maxVersion = Math.Max(maxVersion, profile.CardProfileFields.Max(f => f.Version));
                }
            }
            return maxVersion;
        }


        /// <summary>
        /// Copies a profile into a CardProfileInfo, dropping deleted fields and casting stored type
        /// and format values to their enums.
        /// </summary>
        private CardProfileInfo BuildInfo(CardProfile p)
        {
            return new CardProfileInfo
            {
                Name = p.Name,
                Pk = p.Pk,
                IsDeleted = p.IsDeleted,
                Fields = p.CardProfileFields.Where(f => !f.IsDeleted).Select(f => new CardProfileFieldInfo
                {
                    FieldType = (CardProfileFieldType)f.FieldType,
                    InputFormat = (Abstractions.Enums.CardProfileFieldInputFormat)f.InputFormat,
                    StartPos = f.StartPos,
                    FieldLength = f.FieldLength,
                    FieldData = f.FieldData,
                }).ToList()
            };
        }
    }
}
