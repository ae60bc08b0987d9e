/*
 * Keeps an in-memory AccessControlMap of users, cards, access groups, group users and group
 * members in step with the database, and builds per-tree-path change sets from it. OnStart queues
 * every access-control table at the snapshot's minimum active row version. Each DoWork reads the
 * notified table versions and queries only the notified tables. For each it takes rows whose
 * Version lies above the last loaded version and at or below the notified one, then applies them
 * to the map under a write lock. The loaded version of each table is kept in currentVersion, which
 * bounds the next query and feeds ManagerVersion. GetChanges(fromVersion, treePath) reads the map
 * under a read lock and classifies what changed since fromVersion as added, modified or removed.
 */
namespace Solrovia.Unison.Driver.AccessControl.Manager
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;

    using Autofac;

    using Solrovia.Unison.Common.Logger;
    using Solrovia.Unison.Common.Tasks;
    using Solrovia.Unison.Data;
    using Solrovia.Unison.Driver.AccessControl.Versioning;
    using Solrovia.Unison.Driver.Core;
    using Solrovia.Unison.Driver.Core.Behaviour;
    using Solrovia.Unison.Driver.Core.TableTracker;
    using Solrovia.Unison.Driver.Core.TaskManager;
    using Solrovia.Unison.Driver.Core.Version;
    using Solrovia.Unison.Model.Entities;
    using Solrovia.Unison.Model.Interfaces;
    using Solrovia.Unison.Model.TableTracker;
    using Solrovia.Unison.Schema;

    /// <summary>
    /// Manager class for access control components (User, Group, Member, AccessGroup, Card)
    /// </summary>
    internal class AccessControlManager : BaseManager
    {
        #region Private Fields
        private readonly IUnisonDataContextFactory unisonDataContextFactory;
        private readonly IVersionProviderService versionProvider;
        private readonly ILifetimeScope container;
        private readonly INodeContextProvider contextAllocator;
        private readonly IDriverLogger driverLogger;
        private readonly IDriverLevelCodeHandler handler;
        private readonly ILogChannel logger;
        /// <summary>
        /// Highest loaded version per table. GetCurrentlyProcessedTableVersion uses it as the
        /// exclusive lower bound of the next query for that table, and DoWork merges each notified
        /// set into it before publishing DbVersion as ManagerVersion.
        /// </summary>
        private readonly DatabaseVersionInfo currentVersion = new DatabaseVersionInfo();
        /// <summary>
        /// The write side is held by the private GetChanges while entities are applied to
        /// AccessControlMap; the read side is held by the public GetChanges, so change sets never
        /// see a half-applied batch.
        /// </summary>
        private readonly ReaderWriterLockSlim accessControlMapLock = new ReaderWriterLockSlim();
        /// <summary>
        /// The table versions of the current notification, set at the start of the private
        /// GetChanges; GetMaxSafeVersion reads it as the inclusive upper bound of every query in
        /// that pass.
        /// </summary>
        private DatabaseVersionInfo newVersions;
        #endregion

        #region Ctor./Property setup
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessControlManager"/> class.
        /// </summary>
        /// <param name="unisonDataContextFactory">The unison data context factory.</param>
        /// <param name="versionProvider">The version provider.</param>
        /// <param name="taskRunner">The task runner.</param>
        /// <param name="nodeContextAllocator">The allocator.</param>
        /// <param name="container">The container.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="handler">The handler.</param>
        public AccessControlManager(
            IUnisonDataContextFactory unisonDataContextFactory,
            IVersionProviderService versionProvider,
            IChangeHandlerTaskRunner taskRunner,
            INodeContextProvider nodeContextAllocator,
            ILifetimeScope container,
            IDriverLogger logger,
            IDriverLevelCodeHandler handler)
            : base(taskRunner, versionProvider)
        {
            this.container = container;
            this.unisonDataContextFactory = unisonDataContextFactory;
            this.versionProvider = versionProvider;
            this.contextAllocator = nodeContextAllocator;
            this.driverLogger = logger;
            this.handler = handler;
            this.logger = this.driverLogger.GetChannel("AccessControlManager");
        }

        /// <summary>
        /// Gets the filter.
        /// </summary>
        /// <value>The filter</value>
        public override ITableChangeFilter Filter { get; } = new ManagerTableChangeFilter(DriverConstants.AccessControlTables);

        /// <summary>
        /// Gets the access control map.
        /// </summary>
        /// <value>The access control map.</value>
        public AccessControlVersionMap AccessControlMap { get; } = new AccessControlVersionMap();
        #endregion

        #region Overrides
        /// <summary>
        /// Gets the handler tasks.
        /// </summary>
        /// <typeparam name="TNodeType">The type of the node type.</typeparam>
        /// <param name="node">The node.</param>
        /// <returns>The <see cref="IEnumerable{T}" />.</returns>
        protected override IEnumerable<IHandlerTask> GetHandlerTasks<TNodeType>(INodeEssence node)
        {
            // A task is yielded only when a change handler for this node type is registered in the
            // container; otherwise the sequence is empty.
            if (this.container.IsRegistered<IAccessControlChangeHandler<TNodeType>>())
            {
                // The version is keyed by the node's Pk and the fixed name
                // "AccessControlChangeHandler", so each node gets its own version for this kind of
                // handler.
                IVersion version = this.versionProvider.GetOrCreate(node.Pk, "AccessControlChangeHandler");
                yield return new AccessControlChangeHandlerTask<TNodeType>(
                    this,
                    version,
                    this.contextAllocator,
                    this.container,
                    this.driverLogger,
                    this.handler);
            }
        }

        /// <summary>
        /// Called when Manager driver has been started.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            // A snapshot context gives one consistent minimum active row version to seed all
            // tables with.
            using (var snap = UnisonDataTransaction.SnapshotFor(this.unisonDataContextFactory.NewContext()))
            {
                long minActiveRowVersion = snap.Context.GetMinActiveRowVersion();

                // Every access-control table starts at the same version, so the first DoWork pass
                // treats them alike.
                foreach (var table in DriverConstants.AccessControlTables.ToList())
                {
                    this.VersionToProcess.Add(new TableVersionInfo(table, minActiveRowVersion));
                }
            }
        }

        /// <summary>
        /// Processes the notified table changes and updates the manager version.
        /// </summary>
        public override void DoWork()
        {
            // The notified per-table versions drive both which tables are queried and the upper
            // bound of each query.
            var dbVersionInfo = this.GetDatabaseVersionInfo();

            // The map is updated before currentVersion merges the whole notified set. The
            // per-table queries therefore still see the previous loaded versions as their lower
            // bounds.
            this.UpdateAccessControlMap(dbVersionInfo);

            this.currentVersion.Merge(dbVersionInfo);
            // ManagerVersion is set only after the map holds everything up to the notified
            // versions.
            this.ManagerVersion = this.currentVersion.DbVersion;

            // Pulsing comes last so that anything woken by it sees the updated map and
            // ManagerVersion.
            this.Tasks.PulseAll();
        }

        private void UpdateAccessControlMap(DatabaseVersionInfo notifiedVersions)
        {
            // If none of the notified tables passes the manager's table filter, no snapshot is
            // opened and the map is left as it is.
            bool accessControlVersionSupported = notifiedVersions.Any(v => this.Filter.InterestedInTable(v.TableName));
            if (!accessControlVersionSupported)
            {
                return;
            }

            using (var snap = UnisonDataTransaction.SnapshotFor(this.unisonDataContextFactory.NewContext()))
            {
                var ctx = snap.Context;
                this.GetChanges(ctx, notifiedVersions);
            }
        }

        private void GetChanges(IUnisonDataContext ctx, DatabaseVersionInfo notifiedVersions)
        {
            // Step 1 - Retrieve entities and populate respective data.
            Stopwatch sw = Stopwatch.StartNew();
            this.logger.Debug($"Start getting changes for version <{this.AccessControlMap.Version}>");
            // newVersions must be set before the GetChanged* calls below, since GetMaxSafeVersion
            // reads it for their upper bounds.
            this.newVersions = notifiedVersions;
            // Only DbVersions rows that are not deleted are kept.
            this.AccessControlMap.DatabaseVersions = this.GetDatabaseVersions(ctx);

            // Each table is queried only if it appears in the notification; otherwise an empty
            // list makes its load step below a no-op. All queries are materialised with ToList
            // here, before the write lock is taken, so readers are blocked only for the in-memory
            // updates.
            var agms = notifiedVersions.Any(t => t.TableName == TableNames.AccessGroupMember) ? this.GetChangedAccessGroupMembers(ctx).ToList() : new List<AccessGroupMemberVersion>();
            var agus = notifiedVersions.Any(t => t.TableName == TableNames.AccessGroupUser) ? this.GetChangedAccessGroupUsers(ctx).ToList() : new List<AccessGroupUserVersion>();
            var ags = notifiedVersions.Any(t => t.TableName == TableNames.AccessGroup) ? this.GetChangedAccessGroups(ctx).ToList() : new List<AccessGroupVersion>();
            var us = notifiedVersions.Any(t => t.TableName == TableNames.User) ? this.GetChangedUsers(ctx).ToList() : new List<UserVersion>();
            var uds = notifiedVersions.Any(t => t.TableName == TableNames.UserData) ? this.GetChangedUserData(ctx).ToList() : new List<UserVersion>();
            var ubs = notifiedVersions.Any(t => t.TableName == TableNames.UserBitmap) ? this.GetChangedUserBitmaps(ctx).ToList() : new List<UserVersion>();
            var cs = notifiedVersions.Any(t => t.TableName == TableNames.Card) ? this.GetChangedCards(ctx).ToList() : new List<CardVersion>();

            // Step 2 - Update access control map safely.
            this.accessControlMapLock.EnterWriteLock();

            try
            {
                // Groups, group links and users are loaded before the user data and bitmap
                // updates. Those updates only touch users already in the map, so a user added in
                // this same pass must be present first.
                this.LoadEntities(TableNames.AccessGroupMember, agms);

                this.LoadEntities(TableNames.AccessGroupUser, agus);

                this.LoadEntities(TableNames.AccessGroup, ags);

                this.LoadEntities(TableNames.User, us);

                // User data and bitmaps do not add entities; they only update users already in the
                // map.
                this.UpdateUserData(uds);

                this.UpdateUserBitmaps(ubs);

                this.LoadEntities(TableNames.Card, cs);

                this.logger.Debug($"Finished getting changes for version <{this.AccessControlMap.Version}>. Time taken={sw.Elapsed}");
            }
            finally
            {
                this.accessControlMapLock.ExitWriteLock();
            }
        }

        private IDictionary<int, long> GetDatabaseVersions(IUnisonDataContext ctx)
        {
            // ToDictionary throws if two non-deleted rows share a DatabaseServer_fk, so one live
            // row per server is assumed.
            return ctx.DbVersions.Where(v => !v.IsDeleted).ToDictionary(v => v.DatabaseServer_fk, v => v.SyncVersion);
        }

        private void LoadEntities<T>(string tableName, List<T> entities)
            where T : EntityVersion
        {
            // An empty list leaves both the map and the table's loaded version untouched.
            if (entities.Count > 0)
            {
                foreach (var entity in entities)
                {
                    this.AccessControlMap.AddOrUpdate(entity);
                }

                // The table's loaded version moves to the highest UpdateVersion seen. For example,
                // rows at 105, 110 and 108 merge 110, so the next query starts above 110.
                this.currentVersion.Merge(new TableVersionInfo(tableName, entities.Max(m => m.UpdateVersion)));
                this.logger.Debug($"Loaded <{entities.Count}> records of type <{typeof(T).Name}>.");
            }
        }

        private IEnumerable<AccessGroupMemberVersion> GetChangedAccessGroupMembers(IUnisonDataContext ctx)
        {
            var currentAgmVersion = this.GetCurrentlyProcessedTableVersion(TableNames.AccessGroupMember);
            var nextSafeVersion = this.GetMaxSafeVersion(TableNames.AccessGroupMember);
            // Rows fall in the window (loaded, notified]. For example, loaded 100 and notified 150
            // fetch versions 101 to 150. The tree path of the member's node is copied so the map
            // can be checked against tree paths later.
            return
                ctx.AccessGroupMembers.Where(m => m.Version > currentAgmVersion && m.Version <= nextSafeVersion)
                    .Select(
                        s =>
                        new AccessGroupMemberVersion
                            {
                                Pk = s.Pk,
                                NodePk = s.AccessNodeFk,
                                GroupPk = s.AccessGroupFk,
                                TreePath = s.InternalAccessNode.TreePath,
                                CreateVersion = s.CreateVersion,
                                UpdateVersion = s.Version,
                                IsDeleted = s.IsDeleted
                            })
                    .ToList();
        }

        private IEnumerable<AccessGroupUserVersion> GetChangedAccessGroupUsers(IUnisonDataContext ctx)
        {
            var currentAguVersion = this.GetCurrentlyProcessedTableVersion(TableNames.AccessGroupUser);
            var nextSafeVersion = this.GetMaxSafeVersion(TableNames.AccessGroupUser);
            return
                ctx.AccessGroupUsers.Where(g => g.Version > currentAguVersion && g.Version <= nextSafeVersion)
                    .Select(
                        s => new AccessGroupUserVersion
                                 {
                                     Pk = s.Pk,
                                     UserPk = s.UserFk,
                                     GroupPk = s.AccessGroupFk,
                                     CreateVersion = s.CreateVersion,
                                     UpdateVersion = s.Version,
                                     IsDeleted = s.IsDeleted
                                 })
                    .ToList();
        }

        private IEnumerable<AccessGroupVersion> GetChangedAccessGroups(IUnisonDataContext ctx)
        {
            var currentAgVersion = this.GetCurrentlyProcessedTableVersion(TableNames.AccessGroup);
            var nextSafeVersion = this.GetMaxSafeVersion(TableNames.AccessGroup);
            // Groups with a PrivateUserFk value are left out, so only non-private groups enter the
            // map.
            return
                ctx.AccessGroups.Where(g => g.Version > currentAgVersion && g.Version <= nextSafeVersion && !g.PrivateUserFk.HasValue)
                    .Select(
                        g => new AccessGroupVersion
                                 {
                                     Pk = g.Pk,
                                     CreateVersion = g.CreateVersion,
                                     UpdateVersion = g.Version,
                                     IsDeleted = g.IsDeleted
                                 })
                    .ToList();
        }

        private IEnumerable<UserVersion> GetChangedUsers(IUnisonDataContext ctx)
        {
            var currentUVersion = this.GetCurrentlyProcessedTableVersion(TableNames.User);
            var nextSafeVersion = this.GetMaxSafeVersion(TableNames.User);
            return
                ctx.Users.Where(u => u.Version > currentUVersion && u.Version <= nextSafeVersion)
                    .Select(
                        u => new UserVersion
                                 {
                                     Pk = u.Pk,
                                     CreateVersion = u.CreateVersion,
                                     UpdateVersion = u.Version,
                                     IsDeleted = u.IsDeleted
                                 })
                    .ToList();
        }

        private IEnumerable<UserVersion> GetChangedUserData(IUnisonDataContext ctx)
        {
            var currentUdVersion = this.GetCurrentlyProcessedTableVersion(TableNames.UserData);
            var nextSafeVersion = this.GetMaxSafeVersion(TableNames.UserData);
            // Each UserData row becomes a UserVersion keyed by the owning user's Pk, carrying only
            // the row's Version. The query stays lazy here and is materialised by the caller's
            // ToList.
            return
                ctx.UserDatas.Where(ud => ud.Version > currentUdVersion && ud.Version <= nextSafeVersion)
                    .Select(ud => new UserVersion { Pk = ud.UserFk, UpdateVersion = ud.Version });
        }

        private void UpdateUserData(IEnumerable<UserVersion> userData)
        {
            // The maximum is taken only over rows whose user is already in the map. For example,
            // rows for users 7 at 120 and 9 at 125, with only user 7 mapped, give 120.
            var maxUpdateVersionProcessed = 0L;
            var anythingProcessed = false;
            var processed = 0L;
            foreach (var user in userData)
            {
                anythingProcessed = true;
                var userInMap = this.AccessControlMap.User(user.Pk);
                // Rows for users not in the map are skipped and not counted.
                if (userInMap != null)
                {
                    userInMap.UpdateData(user.UpdateVersion);
                    maxUpdateVersionProcessed = Math.Max(maxUpdateVersionProcessed, user.UpdateVersion);
                    processed++;
                }
            }

            // An empty input changes neither the map version nor the UserData loaded version. Any
            // row seen, even one whose user is not mapped, leads to the version update below.
            if (anythingProcessed)
            {
                this.logger.Debug($"Processed <{processed}> UserData records.");
                // Unlike LoadEntities, this bumps the map's own version directly, since no entity
                // is added through AddOrUpdate.
                this.AccessControlMap.UpdateVersion(maxUpdateVersionProcessed);
                this.currentVersion.Merge(new TableVersionInfo(TableNames.UserData, maxUpdateVersionProcessed));
            }
        }

        private IEnumerable<UserVersion> GetChangedUserBitmaps(IUnisonDataContext ctx)
        {
            var currentUbVersion = this.GetCurrentlyProcessedTableVersion(TableNames.UserBitmap);
            var nextSafeVersion = this.GetMaxSafeVersion(TableNames.UserBitmap);
            // Same window as the other queries, but bitmap rows carry only the owning user's Pk
            // and the row Version.
            return
                ctx.UserBitmaps.Where(b => b.Version > currentUbVersion && b.Version <= nextSafeVersion)
                    .Select(ub => new UserVersion { Pk = ub.UserFk, UpdateVersion = ub.Version });
        }

        /// <summary>
        /// Mirrors UpdateUserData for bitmap rows: only mapped users are updated and the maximum is
        /// taken over them alone. The map version and the UserBitmap loaded version advance only
        /// when the input is not empty.
        /// </summary>
        private void UpdateUserBitmaps(IEnumerable<UserVersion> bitmaps)
        {
            var maxUpdateVersionProcessed = 0L;
            var anythingProcessed = false;
            var processed = 0L;
            foreach (var user in bitmaps)
            {
                anythingProcessed = true;
                var userInMap = this.AccessControlMap.User(user.Pk);
                if (userInMap != null)
                {
                    userInMap.UpdateBitmaps(user.UpdateVersion);
                    maxUpdateVersionProcessed = Math.Max(maxUpdateVersionProcessed, user.UpdateVersion);
                    processed++;
                }
            }

            if (anythingProcessed)
            {
                this.logger.Debug($"Processed <{processed}> UserBitmap records.");
                this.AccessControlMap.UpdateVersion(maxUpdateVersionProcessed);
                this.currentVersion.Merge(new TableVersionInfo(TableNames.UserBitmap, maxUpdateVersionProcessed));
            }
        }

        private IEnumerable<CardVersion> GetChangedCards(IUnisonDataContext ctx)
        {
            var currentCVersion = this.GetCurrentlyProcessedTableVersion(TableNames.Card);
            var nextSafeVersion = this.GetMaxSafeVersion(TableNames.Card);
            return
                ctx.Cards.Where(c => c.Version > currentCVersion && c.Version <= nextSafeVersion)
                    .Select(
                        c => new CardVersion
                                 {
                                     Pk = c.Pk,
                                     UserPk = c.UserFk,
                                     CreateVersion = c.CreateVersion,
                                     UpdateVersion = c.Version,
                                     IsDeleted = c.IsDeleted
                                 })
                    .ToList();
        }

        private long GetCurrentlyProcessedTableVersion(string tableName)
        {
            // A table with no loaded entry yet returns 0, so its first query takes every row with
            // Version above 0.
            var versionInfo = this.currentVersion.FirstOrDefault(v => v.TableName == tableName);

            if (versionInfo == null)
            {
                return 0;
            }

            return versionInfo.Version;
        }

        private long GetMaxSafeVersion(string tableName)
        {
            // A table missing from the current notification yields 0 as upper bound; the private
            // GetChanges queries only notified tables, so its own queries always find an entry.
            var versionInfo = this.newVersions.FirstOrDefault(v => v.TableName == tableName);

            if (versionInfo == null)
            {
                return 0;
            }

            return versionInfo.Version;
        }

        /// <summary>
        /// Gets the changes.
        /// </summary>
        /// <param name="fromVersion">From version.</param>
        /// <param name="treePath">The tree path.</param>
        /// <returns>
        /// The <see cref="AccessControlChangeSet"/>.
        /// </returns>
        public AccessControlChangeSet GetChanges(long fromVersion, string treePath)
        {
            // The read lock lets several callers build change sets at once while excluding a
            // concurrent map update.
            this.accessControlMapLock.EnterReadLock();
            try
            {
                // The built change set carries the map version at read time, which a caller can
                // pass back as the next fromVersion.
                var changeSetBuilder = new ChangeSetBuilder(this.AccessControlMap.Version);
                var accessControlMapChecker = new AccessControlMapChecker(this.AccessControlMap, fromVersion, treePath);

                // When the caller is already at or past the map version, no entries are added and
                // an empty change set is still returned with its checker and tree path.
                if (this.AccessControlMap.Version > fromVersion)
                {
                    this.PrepareChangeSet(treePath, changeSetBuilder, accessControlMapChecker, fromVersion);
                }

                AccessControlChangeSet accessControlChangeSet = changeSetBuilder.Build();

                this.LogChangeSet(treePath, accessControlChangeSet);

                // The checker travels with the change set so it can be used after the read lock is
                // released.
                accessControlChangeSet.MappingChecker = accessControlMapChecker;
                accessControlChangeSet.TreePath = treePath;
                return accessControlChangeSet;
            }
            finally
            {
                this.accessControlMapLock.ExitReadLock();
            }
        }

        private void LogChangeSet(string treePath, AccessControlChangeSet accessControlChangeSet)
        {
            // Nine separate passes count cards, users and access groups by change type for one
            // debug summary line; they run even when debug output is off.
            int cardsAdd = accessControlChangeSet.Count(acc => acc.EntityType == AccessControlEntityType.Card && acc.ChangeType == AccessControlChangeType.Added);
            int cardsModify = accessControlChangeSet.Count(acc => acc.EntityType == AccessControlEntityType.Card && acc.ChangeType == AccessControlChangeType.Modified);
            int cardsDel = accessControlChangeSet.Count(acc => acc.EntityType == AccessControlEntityType.Card && acc.ChangeType == AccessControlChangeType.Removed);

            int usersAdd = accessControlChangeSet.Count(acc => acc.EntityType == AccessControlEntityType.User && acc.ChangeType == AccessControlChangeType.Added);
            int usersModify = accessControlChangeSet.Count(acc => acc.EntityType == AccessControlEntityType.User && acc.ChangeType == AccessControlChangeType.Modified);
            int usersDel = accessControlChangeSet.Count(acc => acc.EntityType == AccessControlEntityType.User && acc.ChangeType == AccessControlChangeType.Removed);

            int groupsAdd = accessControlChangeSet.Count(acc => acc.EntityType == AccessControlEntityType.AccessGroup && acc.ChangeType == AccessControlChangeType.Added);
            int groupsModify = accessControlChangeSet.Count(acc => acc.EntityType == AccessControlEntityType.AccessGroup && acc.ChangeType == AccessControlChangeType.Modified);
            int groupsDel = accessControlChangeSet.Count(acc => acc.EntityType == AccessControlEntityType.AccessGroup && acc.ChangeType == AccessControlChangeType.Removed);

            this.logger.Debug($"AccessControlChangeHandler ({treePath}) Change results - " +
                             $"Cards ({cardsAdd} Added; {cardsModify} Modified; {cardsDel} Deleted), " +
                             $"Users ({usersAdd} Added; {usersModify} Modified; {usersDel} Deleted), " +
                             $"Access Groups ({groupsAdd} Added; {groupsModify} Modified; {groupsDel} Deleted)");
        }

        private void PrepareChangeSet(string treePath, ChangeSetBuilder builder, AccessControlMapChecker accessControlMapChecker, long fromVersion)
        {
            this.logger.Debug($"AccessControlChangeHandler ({treePath}) Getting changes from version <{fromVersion}>, new version will be <{this.AccessControlMap.Version}>.");
            // Each list holds the map entries changed after fromVersion. They are handled in a
            // fixed order: cards, users, group-user links, group-member links, then groups.
            List<CardVersion> cardVersions = this.AccessControlMap.CardsFromVersion(fromVersion);
            List<UserVersion> userVersions = this.AccessControlMap.UsersFromVersion(fromVersion);
            List<AccessGroupUserVersion> accessGroupUserVersions = this.AccessControlMap.AccessGroupUsersFromVersion(fromVersion);
            List<AccessGroupMemberVersion> accessGroupMemberVersions = this.AccessControlMap.AccessGroupMembersFromVersion(fromVersion);
            List<AccessGroupVersion> accessGroupVersions = this.AccessControlMap.AccessGroupsFromVersion(fromVersion);

            foreach (CardVersion cardVersion in cardVersions)
            {
                // A deleted card is reported as removed if the checker's IsLinked or WasLinked
                // report it for this tree path. Deleted cards that were never relevant here are
                // dropped.
                if (cardVersion.IsDeleted)
                {
                    if ((accessControlMapChecker.IsLinked(AccessControlEntityType.Card, cardVersion.Pk)) || (accessControlMapChecker.WasLinked(AccessControlEntityType.Card, cardVersion.Pk)))
                    {
                        builder.ChangeCard(cardVersion.Pk, AccessControlChangeType.Removed);
                    }

                    continue;
                }

                // A live card is reported only while linked. It counts as added when created after
                // fromVersion (for example CreateVersion 130 against fromVersion 100) and as
                // modified otherwise.
                if (accessControlMapChecker.IsLinked(AccessControlEntityType.Card, cardVersion.Pk))
                {
                    builder.ChangeCard(cardVersion.Pk, cardVersion.CreateVersion > fromVersion ? AccessControlChangeType.Added : AccessControlChangeType.Modified);
                }
            }

            foreach (UserVersion userVersion in userVersions)
            {
                // A deleted user row produces no entry here; removals of users come from the
                // group-link and group-member passes below.
                if (userVersion.IsDeleted)
                {
                    continue;
                }

                if (accessControlMapChecker.IsLinked(AccessControlEntityType.User, userVersion.Pk))
                {
                    builder.ChangeUser(userVersion.Pk, AccessControlChangeType.Modified);
                }
            }

            // Group-user links decide whether a user, and that user's cards, enter or leave this
            // tree path.
            foreach (AccessGroupUserVersion accessGroupUserVersion in accessGroupUserVersions)
            {
                int userPk = accessGroupUserVersion.UserPk;
                if (accessGroupUserVersion.IsDeleted)
                {
                    // If the user is still linked through some other route, the dropped link only
                    // modifies the user. Otherwise, if WasLinked reports the user, the user and
                    // every non-deleted card of that user are removed.
                    if (accessControlMapChecker.IsLinked(AccessControlEntityType.User, userPk))
                    {
                        builder.ChangeUser(userPk, AccessControlChangeType.Modified);
                    }
                    else if (accessControlMapChecker.WasLinked(AccessControlEntityType.User, userPk))
                    {
                        builder.ChangeUser(userPk, AccessControlChangeType.Removed);
                        foreach (CardVersion cards in this.AccessControlMap.CardByUser(userPk).Where(c => !c.IsDeleted))
                        {
                            builder.ChangeCard(cards.Pk, AccessControlChangeType.Removed);
                        }
                    }

                    continue;
                }

                if (accessControlMapChecker.IsLinked(AccessControlEntityType.User, userPk))
                {
                    // A link created after fromVersion may be what brings the user in. If
                    // WasLinked already reports the user, this is only a modification; otherwise
                    // the user, the group and the user's live cards are announced.
                    if (accessGroupUserVersion.CreateVersion > fromVersion)
                    {
                        if (accessControlMapChecker.WasLinked(AccessControlEntityType.User, userPk))
                        {
                            builder.ChangeUser(userPk, AccessControlChangeType.Modified);
                        }
                        else
                        {
                            // For a newly reachable user, the group is reported as modified rather
                            // than added, while the user and each non-deleted card of the user are
                            // added.
                            builder.ChangeUser(userPk, AccessControlChangeType.Added);
                            builder.ChangeGroup(accessGroupUserVersion.GroupPk, AccessControlChangeType.Modified);
                            foreach (CardVersion cards in this.AccessControlMap.CardByUser(userPk).Where(c => !c.IsDeleted))
                            {
                                builder.ChangeCard(cards.Pk, AccessControlChangeType.Added);
                            }
                        }
                    }
                    else
                    {
                        // A link that existed before fromVersion and still links the user only
                        // modifies it.
                        builder.ChangeUser(userPk, AccessControlChangeType.Modified);
                    }
                }
            }

            foreach (AccessGroupMemberVersion accessGroupMemberVersion in accessGroupMemberVersions)
            {
                // For a deleted membership, a group that is still linked is just modified. A group
                // that was linked is removed together with its users that WasLinked but are no
                // longer linked, and their live cards.
                if (accessGroupMemberVersion.IsDeleted)
                {
                    if (accessControlMapChecker.IsLinked(AccessControlEntityType.AccessGroup, accessGroupMemberVersion.GroupPk))
                    {
                        builder.ChangeGroup(accessGroupMemberVersion.GroupPk, AccessControlChangeType.Modified);
                    }
                    else if (accessControlMapChecker.WasLinked(AccessControlEntityType.AccessGroup, accessGroupMemberVersion.GroupPk))
                    {
                        builder.ChangeGroup(accessGroupMemberVersion.GroupPk, AccessControlChangeType.Removed);
                        foreach (AccessGroupUserVersion group in this.AccessControlMap.AccessGroupUserByGroup(accessGroupMemberVersion.GroupPk))
                        {
                            // Users still linked through another group are kept; only those that
                            // drop out entirely are removed here.
                            if ((!accessControlMapChecker.IsLinked(AccessControlEntityType.User, group.UserPk)) && (accessControlMapChecker.WasLinked(AccessControlEntityType.User, group.UserPk)))
                            {
                                builder.ChangeUser(group.UserPk, AccessControlChangeType.Removed);
                                foreach (CardVersion cards in this.AccessControlMap.CardByUser(group.UserPk).Where(c => !c.IsDeleted))
                                {
                                    builder.ChangeCard(cards.Pk, AccessControlChangeType.Removed);
                                }
                            }
                        }
                    }

                    continue;
                }

                if (accessControlMapChecker.IsLinked(AccessControlEntityType.AccessGroup, accessGroupMemberVersion.GroupPk))
                {
                    // A membership created after fromVersion either modifies a group that was
                    // already linked or adds a group that is newly linked.
                    if (accessGroupMemberVersion.CreateVersion > fromVersion)
                    {
                        if (accessControlMapChecker.WasLinked(AccessControlEntityType.AccessGroup, accessGroupMemberVersion.GroupPk))
                        {
                            builder.ChangeGroup(accessGroupMemberVersion.GroupPk, AccessControlChangeType.Modified);
                        }
                        else
                        {
                            builder.ChangeGroup(accessGroupMemberVersion.GroupPk, AccessControlChangeType.Added);
                            foreach (AccessGroupUserVersion group in this.AccessControlMap.AccessGroupUserByGroup(accessGroupMemberVersion.GroupPk))
                            {
                                // Only users that are linked now but were not before are added
                                // with their live cards, so users already reachable are not
                                // announced twice.
                                if ((accessControlMapChecker.IsLinked(AccessControlEntityType.User, group.UserPk)) && (!accessControlMapChecker.WasLinked(AccessControlEntityType.User, group.UserPk)))
                                {
                                    builder.ChangeUser(group.UserPk, AccessControlChangeType.Added);
                                    foreach (CardVersion cards in this.AccessControlMap.CardByUser(group.UserPk).Where(c => !c.IsDeleted))
                                    {
                                        builder.ChangeCard(cards.Pk, AccessControlChangeType.Added);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A membership that existed before fromVersion and still links the group
                        // only modifies it.
                        builder.ChangeGroup(accessGroupMemberVersion.GroupPk, AccessControlChangeType.Modified);
                    }
                }
            }

            foreach (AccessGroupVersion accessGroupVersion in accessGroupVersions)
            {
                // Deleted access group rows are skipped; group removals come from the membership
                // pass above. A live group that is linked is reported as modified.
                if (accessGroupVersion.IsDeleted)
                {
                    continue;
                }

                if (accessControlMapChecker.IsLinked(AccessControlEntityType.AccessGroup, accessGroupVersion.Pk))
                {
                    builder.ChangeGroup(accessGroupVersion.Pk, AccessControlChangeType.Modified);
                }
            }
        }
        #endregion
    }
}
