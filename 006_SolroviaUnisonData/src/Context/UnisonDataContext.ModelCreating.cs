/*
 * Builds the Entity Framework 6 code-first model for the Unison data context by setting column
 * facets and declaring the one-to-many relationships between the entity classes. Entity Framework
 * runs OnModelCreating once, when it first builds the model for this context type, and caches the
 * result. So what is set here governs every query, change-tracking operation and generated schema
 * that goes through the context. The calls come in three kinds: IsFixedLength on the version
 * column of most entities, IsUnicode(false) on chosen string columns, and HasMany/WithRequired or
 * WithOptional chains that pair two navigations and bind them to an explicit foreign-key property.
 * Most required relationships turn cascade delete off, so dependents must be deleted or repointed
 * before their principal.
 */
namespace Solrovia.Unison.Data.Context
{
    using System.Data.Entity;
    using Model.Entities;

    #region Interface

    // ReSharper disable once IdentifierTypo
    internal partial class UnisonDataContext
    {

        /// <summary>
        /// DbContext calls this while building the model, before any query or SaveChanges runs. The
        /// fluent calls only record configuration, and the model is validated and compiled after
        /// the method returns, so the regions may appear in any order. Configure each relationship
        /// from one side only, or identically from both sides; a second, differing configuration of
        /// the same navigation pair makes model building throw. EF's naming conventions do not pick
        /// up foreign-key names such as Alarm_fk or AccessGroupFk, so HasForeignKey binds each of
        /// them here. Without it, EF would treat the property as a plain column and map the
        /// association to a key column of its own.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {

            #region AccessGroup
            modelBuilder.Entity<AccessGroup>().Property(e => e.PrivateUserFk);
            // IsFixedLength makes the column fixed length: char/nchar for a string property,
            // binary for a byte array, rather than the var- forms. The lambda names the CLR
            // property, so the casing (SqlVersion here, sqlversion on other entities) must match
            // each entity class exactly, or the file stops compiling.
            modelBuilder.Entity<AccessGroup>().Property(e => e.SqlVersion).IsFixedLength();
            // WithRequired makes AccessGroupFk a non-nullable key, and by convention EF would then
            // cascade deletes from the principal. WillCascadeOnDelete(false) turns that off, so an
            // AccessGroup that still has members cannot be deleted on its own: loaded members make
            // SaveChanges fail, and unloaded ones hit the foreign-key constraint wherever it is
            // enforced. Remove or repoint the members first.
            modelBuilder.Entity<AccessGroup>().HasMany(e => e.AccessGroupMembers).WithRequired(e => e.InternalAccessGroup).HasForeignKey(e => e.AccessGroupFk).WillCascadeOnDelete(false);
            // This is a second relationship from AccessGroup, to a different collection. Its
            // dependents also carry a property named AccessGroupFk and a navigation named
            // InternalAccessGroup, which are bound separately on their own class.
            modelBuilder.Entity<AccessGroup>().HasMany(e => e.InternalAccessGroupUsers).WithRequired(e => e.InternalAccessGroup).HasForeignKey(e => e.AccessGroupFk).WillCascadeOnDelete(false);
            #endregion

            #region AccessGroupMember
            modelBuilder.Entity<AccessGroupMember>().Property(e => e.SqlVersion).IsFixedLength();
            #endregion

            #region AccessGroupUser
            modelBuilder.Entity<AccessGroupUser>().Property(e => e.SqlVersion).IsFixedLength();
            // The dependents of AccessGroupUserDates need an AccessGroupUser. The same rows may
            // also name an owner node through the optional OwnerNodeFk relationship set up in the
            // Node region.
            modelBuilder.Entity<AccessGroupUser>().HasMany(e => e.AccessGroupUserDates).WithRequired(e => e.AccessGroupUser).HasForeignKey(e => e.AccessGroupUserFk).WillCascadeOnDelete(false);
            #endregion

            #region AccessGroupUserDate
            modelBuilder.Entity<AccessGroupUserDate>().Property(e => e.SqlVersion).IsFixedLength();
            #endregion

            #region AccessLog
            modelBuilder.Entity<AccessLog>().Property(e => e.SqlVersion).IsFixedLength();
            #endregion

            #region Alarm
            // IsUnicode(false) maps the string to varchar instead of nvarchar. Characters outside
            // the database code page cannot round-trip through this column, and EF6 types query
            // parameters for it as non-Unicode as well.
            modelBuilder.Entity<Alarm>().Property(e => e.Cookie).IsUnicode(false);
            modelBuilder.Entity<Alarm>().Property(e => e.SqlVersion).IsFixedLength();
            // Here cascade delete is off, which keeps the model free of overlapping cascade paths.
            // Alarms are required by AlarmQueue, AlarmType and Term, and queues and terms are in
            // turn required by Node. If these links cascaded, Node would reach Alarm along two
            // routes (Node→AlarmQueue→Alarm and Node→Term→Alarm), and SQL Server refuses such a
            // schema when it is generated from this model.
            modelBuilder.Entity<Alarm>().HasMany(e => e.AlarmActions).WithRequired(e => e.Alarm).HasForeignKey(e => e.Alarm_fk).WillCascadeOnDelete(false);
            // WithOptional leaves AlarmFk nullable and, by convention, without cascade delete.
            // When an Alarm is deleted, EF sets AlarmFk to null on the dependents it has loaded.
            // Rows it has not loaded still point at the alarm, so the database can refuse the
            // delete.
            modelBuilder.Entity<Alarm>().HasMany(e => e.MethodCalls).WithOptional(e => e.Alarm).HasForeignKey(e => e.AlarmFk);
            #endregion

            #region AlarmAction
            modelBuilder.Entity<AlarmAction>().Property(e => e.sqlversion).IsFixedLength();
            modelBuilder.Entity<AlarmAction>().HasMany(e => e.AlarmActionParams).WithRequired(e => e.AlarmAction).HasForeignKey(e => e.AlarmAction_fk).WillCascadeOnDelete(false);
            #endregion

            #region AlarmActionLog
            modelBuilder.Entity<AlarmActionLog>().Property(e => e.sqlversion).IsFixedLength();
            // This required link keeps the conventional cascade delete because it does not call
            // WillCascadeOnDelete(false). Deleting an AlarmActionLog deletes its
            // AlarmActionParamLogs: EF marks the loaded ones deleted, and the database cascade
            // removes the rest when the schema comes from this model.
            modelBuilder.Entity<AlarmActionLog>().HasMany(e => e.AlarmActionParamLogs).WithRequired(e => e.AlarmActionLog).HasForeignKey(e => e.AlarmActionLog_fk);
            #endregion

            #region AlarmActionParam
            modelBuilder.Entity<AlarmActionParam>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region AlarmActionParamLog
            modelBuilder.Entity<AlarmActionParamLog>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region AlarmLog
            modelBuilder.Entity<AlarmLog>().Property(e => e.sqlversion).IsFixedLength();
            // This also cascades, and it chains with the AlarmActionLog link: deleting one
            // AlarmLog removes its AlarmActionLogs, and each of those removes its
            // AlarmActionParamLogs. For example, an alarm log with 2 action logs of 3 params each
            // removes 1 + 2 + 6 rows.
            modelBuilder.Entity<AlarmLog>().HasMany(e => e.AlarmActionLogs).WithRequired(e => e.AlarmLog).HasForeignKey(e => e.AlarmLog_fk);
            #endregion

            #region AlarmQueue
            modelBuilder.Entity<AlarmQueue>().Property(e => e.sqlversion).IsFixedLength();
            // A dependent in Alarms must name its queue through AlarmQueueFk. Deleting a queue
            // that still holds alarms is refused rather than cascaded.
            modelBuilder.Entity<AlarmQueue>().HasMany(e => e.Alarms).WithRequired(e => e.AlarmQueue).HasForeignKey(e => e.AlarmQueueFk).WillCascadeOnDelete(false);
            // AlarmQueue has two relationships to the dependents of AlarmTypes and AlarmTypes1,
            // each with its own key. When one type points at another twice, EF cannot pair the
            // navigations by convention, so both pairs are spelled out. In this one the queue is
            // mandatory and is reached through AlarmQueueFk.
            modelBuilder.Entity<AlarmQueue>().HasMany(e => e.AlarmTypes).WithRequired(e => e.AlarmQueue).HasForeignKey(e => e.AlarmQueueFk).WillCascadeOnDelete(false);
            // In this second pairing the key is optional. A row with AlarmQueueFk = 5 and
            // TestAlarmQueueFk = null shows up in queue 5's AlarmTypes and in no queue's
            // AlarmTypes1. Setting TestAlarmQueueFk = 7 also adds it to queue 7's AlarmTypes1.
            modelBuilder.Entity<AlarmQueue>().HasMany(e => e.AlarmTypes1).WithOptional(e => e.TestAlarmQueue).HasForeignKey(e => e.TestAlarmQueueFk);
            #endregion

            #region AlarmType
            modelBuilder.Entity<AlarmType>().Property(e => e.SqlVersion).IsFixedLength();
            // Together with the AlarmQueue and Term regions, this gives the dependents in Alarms
            // three mandatory parents: AlarmQueueFk, AlarmTypeFk and TermFk, none of them
            // cascading. An alarm cannot be saved until all three keys point at existing rows.
            modelBuilder.Entity<AlarmType>().HasMany(e => e.Alarms).WithRequired(e => e.AlarmType).HasForeignKey(e => e.AlarmTypeFk).WillCascadeOnDelete(false);
            // AlarmTypeLimits rows need both an AlarmType (AlarmType_fk) and a Term (Term_fk,
            // configured in the Term region). Neither principal can be deleted while a limit still
            // refers to it.
            modelBuilder.Entity<AlarmType>().HasMany(e => e.AlarmTypeLimits).WithRequired(e => e.AlarmType).HasForeignKey(e => e.AlarmType_fk).WillCascadeOnDelete(false);
            // The remaining AlarmType links (AutoActions, Terms, TermTemplateConfigs) are
            // optional. Deleting an AlarmType nulls those keys only on rows EF has loaded.
            modelBuilder.Entity<AlarmType>().HasMany(e => e.AutoActions).WithOptional(e => e.AlarmType).HasForeignKey(e => e.AlarmType_fk);
            modelBuilder.Entity<AlarmType>().HasMany(e => e.Terms).WithOptional(e => e.AlarmType).HasForeignKey(e => e.AlarmTypeFk);
            modelBuilder.Entity<AlarmType>().HasMany(e => e.TermTemplateConfigs).WithOptional(e => e.AlarmType).HasForeignKey(e => e.AlarmType_fk);
            #endregion

            #region AlarmTypeLimit
            modelBuilder.Entity<AlarmTypeLimit>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region AutoAction
            modelBuilder.Entity<AutoAction>().Property(e => e.sqlversion).IsFixedLength();
            modelBuilder.Entity<TransmissionLog>().Property(e => e.sqlversion).IsFixedLength();
            modelBuilder.Entity<AutoAction>().HasMany(e => e.AutoActionParams).WithRequired(e => e.AutoAction).HasForeignKey(e => e.AutoAction_fk).WillCascadeOnDelete(false);
            #endregion

            #region AutoActionParam
            modelBuilder.Entity<AutoActionParam>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region Calendar
            // The calendar a Device uses is mandatory. A SpecialDay may belong to no calendar, but
            // the DayType region makes its DayType_fk mandatory.
            modelBuilder.Entity<Calendar>().Property(e => e.sqlversion).IsFixedLength();
            // Devices here can block a calendar's deletion, because CalendarFk is required and not
            // cascaded.
            modelBuilder.Entity<Calendar>().HasMany(e => e.Devices).WithRequired(e => e.Calendar).HasForeignKey(e => e.CalendarFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Calendar>().HasMany(e => e.SpecialDays).WithOptional(e => e.Calendar).HasForeignKey(e => e.Calendar_fk);
            #endregion

            #region Card
            // The four card number strings are stored as varchar. Text outside the database code
            // page cannot be stored in them without loss.
            modelBuilder.Entity<Card>().Property(e => e.SystemNumber).IsUnicode(false);
            modelBuilder.Entity<Card>().Property(e => e.CardNumber).IsUnicode(false);
            modelBuilder.Entity<Card>().Property(e => e.VersionNumber).IsUnicode(false);
            modelBuilder.Entity<Card>().Property(e => e.MiscNumber).IsUnicode(false);
            modelBuilder.Entity<Card>().Property(e => e.SqlVersion).IsFixedLength();
            #endregion

            #region CardLayout
            modelBuilder.Entity<CardLayout>().Property(e => e.SqlVersion).IsFixedLength();
            // A card's layout is optional, but the CardProfile and User regions make CardProfileFk
            // and UserFk mandatory. A card row therefore needs a profile and a user before it can
            // be saved.
            modelBuilder.Entity<CardLayout>().HasMany(e => e.Cards).WithOptional(e => e.CardLayout).HasForeignKey(e => e.CardLayoutFk);
            #endregion

            #region CardProfile
            modelBuilder.Entity<CardProfile>().Property(e => e.SqlVersion).IsFixedLength();
            // The collection InternalCards is bound to the inverse navigation CardProfile and the
            // key CardProfileFk. Renaming either navigation in the entity classes requires the
            // same change here.
            modelBuilder.Entity<CardProfile>().HasMany(e => e.InternalCards).WithRequired(e => e.CardProfile).HasForeignKey(e => e.CardProfileFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<CardProfile>().HasMany(e => e.CardProfileFields).WithRequired(e => e.CardProfile).HasForeignKey(e => e.CardProfileFk).WillCascadeOnDelete(false);
            #endregion

            #region CardProfileField
            modelBuilder.Entity<CardProfileField>().Property(e => e.SqlVersion).IsFixedLength();
            #endregion

            #region Cause
            modelBuilder.Entity<Cause>().Property(e => e.sqlversion).IsFixedLength();
            modelBuilder.Entity<Cause>().HasMany(e => e.MethodCalls).WithOptional(e => e.Cause).HasForeignKey(e => e.CauseFk);
            #endregion

            #region ClientConfig
            modelBuilder.Entity<ClientConfig>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region ClientMachine
            // The IP string is stored as varchar.
            modelBuilder.Entity<ClientMachine>().Property(e => e.IP).IsUnicode(false);
            modelBuilder.Entity<ClientMachine>().Property(e => e.sqlversion).IsFixedLength();
            // OperatorGroupMembers may name a client machine, but the Operator and OperatorGroup
            // regions make Operator_fk and OperatorGroup_fk mandatory.
            modelBuilder.Entity<ClientMachine>().HasMany(e => e.OperatorGroupMembers).WithOptional(e => e.ClientMachine).HasForeignKey(e => e.ClientMachine_fk);
            #endregion

            #region ClientRole
            modelBuilder.Entity<ClientRole>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region DatabaseServer
            modelBuilder.Entity<DatabaseServer>().Property(e => e.sqlversion).IsFixedLength();
            // A DatabaseServer cannot be deleted while DbVersions, snapshot or state rows refer to
            // it. Through the Subscriber region, snapshot and state rows also need a
            // Subscriber_fk.
            modelBuilder.Entity<DatabaseServer>().HasMany(e => e.DbVersions).WithRequired(e => e.DatabaseServer).HasForeignKey(e => e.DatabaseServer_fk).WillCascadeOnDelete(false);
            // The navigation property names Subscriber_DbSnapshot and Subscriber_DbState are used
            // as they stand. The dependents carry DatabaseServer_fk.
            modelBuilder.Entity<DatabaseServer>().HasMany(e => e.Subscriber_DbSnapshot).WithRequired(e => e.DatabaseServer).HasForeignKey(e => e.DatabaseServer_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<DatabaseServer>().HasMany(e => e.Subscriber_DbState).WithRequired(e => e.DatabaseServer).HasForeignKey(e => e.DatabaseServer_fk).WillCascadeOnDelete(false);
            #endregion

            #region DayType
            // DesignerGroup is stored as varchar. The same facet is set on DesignerGroup in the
            // Event, Method, Node, NodeType and UserDataField regions.
            modelBuilder.Entity<DayType>().Property(e => e.DesignerGroup).IsUnicode(false);
            modelBuilder.Entity<DayType>().Property(e => e.sqlversion).IsFixedLength();
            // Every SpecialDay needs a DayType, while its calendar link is optional. Deleting a
            // DayType that has special days or time-table segments is refused.
            modelBuilder.Entity<DayType>().HasMany(e => e.SpecialDays).WithRequired(e => e.DayType).HasForeignKey(e => e.DayType_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<DayType>().HasMany(e => e.TimeTableSegments).WithRequired(e => e.DayType).HasForeignKey(e => e.DayType_fk).WillCascadeOnDelete(false);
            #endregion

            #region DbVersion
            modelBuilder.Entity<DbVersion>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region Device
            modelBuilder.Entity<Device>().Property(e => e.SqlVersion).IsFixedLength();
            // Deleting a Device is refused while DeviceFailovers, MethodCalls or Nodes point at
            // it. Subscribers instead have their DeviceFk nulled when they are loaded.
            modelBuilder.Entity<Device>().HasMany(e => e.DeviceFailovers).WithRequired(e => e.Device).HasForeignKey(e => e.Device_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Device>().HasMany(e => e.MethodCalls).WithRequired(e => e.Device).HasForeignKey(e => e.DeviceFk).WillCascadeOnDelete(false);
            // The nodes under a device need it through DeviceFk. The same rows also need a
            // NodeType, as set in the NodeType region.
            modelBuilder.Entity<Device>().HasMany(e => e.Nodes).WithRequired(e => e.Device).HasForeignKey(e => e.DeviceFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Device>().HasMany(e => e.Subscribers).WithOptional(e => e.Device).HasForeignKey(e => e.DeviceFk);
            #endregion

            #region DeviceFailover
            modelBuilder.Entity<DeviceFailover>().Property(e => e.sqlversion).IsFixedLength();
            // Ping rows need their DeviceFailover. A failover in turn needs both a Device and a
            // DeviceServer, so a chain of deletions must start from the pings.
            modelBuilder.Entity<DeviceFailover>().HasMany(e => e.DeviceFailover_Ping).WithRequired(e => e.DeviceFailover).HasForeignKey(e => e.DeviceFailover_fk).WillCascadeOnDelete(false);
            #endregion

            #region DeviceFailover_Ping
            modelBuilder.Entity<DeviceFailover_Ping>().Property(e => e.HostName).IsUnicode(false);
            modelBuilder.Entity<DeviceFailover_Ping>().Property(e => e.AppName).IsUnicode(false);
            modelBuilder.Entity<DeviceFailover_Ping>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region DeviceServer
            modelBuilder.Entity<DeviceServer>().Property(e => e.sqlversion).IsFixedLength();
            // DeviceFailovers are tied to a DeviceServer here and to a Device in the Device
            // region. Both keys are mandatory and neither cascades.
            modelBuilder.Entity<DeviceServer>().HasMany(e => e.DeviceFailovers).WithRequired(e => e.DeviceServer).HasForeignKey(e => e.DeviceServer_fk).WillCascadeOnDelete(false);
            #endregion

            #region DeviceType
            modelBuilder.Entity<DeviceType>().Property(e => e.sqlversion).IsFixedLength();
            // Every relationship in this region is required and non-cascading. A DeviceType can
            // only be deleted once no Device, resource, event, icon, method, node type or term
            // template refers to it.
            modelBuilder.Entity<DeviceType>().HasMany(e => e.Devices).WithRequired(e => e.DeviceType).HasForeignKey(e => e.DeviceTypeFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<DeviceType>().HasMany(e => e.DeviceTypeResources).WithRequired(e => e.DeviceType).HasForeignKey(e => e.DeviceType_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<DeviceType>().HasMany(e => e.Events).WithRequired(e => e.DeviceType).HasForeignKey(e => e.DeviceTypeFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<DeviceType>().HasMany(e => e.Icons).WithRequired(e => e.DeviceType).HasForeignKey(e => e.DeviceType_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<DeviceType>().HasMany(e => e.Methods).WithRequired(e => e.DeviceType).HasForeignKey(e => e.DeviceTypeFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<DeviceType>().HasMany(e => e.NodeTypes).WithRequired(e => e.DeviceType).HasForeignKey(e => e.DeviceTypeFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<DeviceType>().HasMany(e => e.TermTemplates).WithRequired(e => e.DeviceType).HasForeignKey(e => e.DeviceType_fk).WillCascadeOnDelete(false);
            #endregion

            #region DeviceTypeResource
            // Name and Checksum are varchar columns.
            modelBuilder.Entity<DeviceTypeResource>().Property(e => e.Name).IsUnicode(false);
            modelBuilder.Entity<DeviceTypeResource>().Property(e => e.Checksum).IsUnicode(false);
            modelBuilder.Entity<DeviceTypeResource>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region Event
            modelBuilder.Entity<Event>().Property(e => e.DesignerGroup).IsUnicode(false);
            modelBuilder.Entity<Event>().Property(e => e.SqlVersion).IsFixedLength();
            // Event is the principal of several required, non-cascading links (value descriptions,
            // node-type events, terms, term states, term-template configs). Deleting an Event
            // needs all of them cleared first.
            modelBuilder.Entity<Event>().HasMany(e => e.EventValueDescs).WithRequired(e => e.Event).HasForeignKey(e => e.Event_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Event>().HasMany(e => e.NodeTypeEvents).WithRequired(e => e.Event).HasForeignKey(e => e.Event_fk).WillCascadeOnDelete(false);
            // This optional link is keyed by ControlEvent_fk even though the navigation is called
            // Event. Only HasForeignKey ties the two together. The dependents also require a
            // Method and a NodeType, as set in those regions.
            modelBuilder.Entity<Event>().HasMany(e => e.NodeTypeMethods).WithOptional(e => e.Event).HasForeignKey(e => e.ControlEvent_fk);
            modelBuilder.Entity<Event>().HasMany(e => e.Terms).WithRequired(e => e.Event).HasForeignKey(e => e.EventFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Event>().HasMany(e => e.TermStates).WithRequired(e => e.Event).HasForeignKey(e => e.EventFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Event>().HasMany(e => e.TermTemplateConfigs).WithRequired(e => e.Event).HasForeignKey(e => e.Event_fk).WillCascadeOnDelete(false);
            #endregion

            #region EventValueDesc
            modelBuilder.Entity<EventValueDesc>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region Folder
            // TreePath is stored as varchar. The same facet is set on TreePath in the GraphicView,
            // Node and TermExpression regions.
            modelBuilder.Entity<Folder>().Property(e => e.TreePath).IsUnicode(false);
            modelBuilder.Entity<Folder>().Property(e => e.SqlVersion).IsFixedLength();
            // Every Folder relationship is optional. Deleting a folder does not delete its
            // contents; EF nulls the folder key on whatever dependents it has loaded.
            modelBuilder.Entity<Folder>().HasMany(e => e.AccessGroups).WithOptional(e => e.InternalFolder).HasForeignKey(e => e.FolderFk);
            modelBuilder.Entity<Folder>().HasMany(e => e.AlarmTypes).WithOptional(e => e.Folder).HasForeignKey(e => e.FolderFk);
            modelBuilder.Entity<Folder>().HasMany(e => e.CardLayouts).WithOptional(e => e.InternalFolder).HasForeignKey(e => e.FolderFk);
            modelBuilder.Entity<Folder>().HasMany(e => e.CardProfiles).WithOptional(e => e.InternalFolder).HasForeignKey(e => e.FolderFk);
            // A self-referencing link: root folders have ParentFk null, and children point at
            // their parent. Deleting a parent nulls ParentFk on loaded children, so they become
            // roots rather than being deleted.
            modelBuilder.Entity<Folder>().HasMany(e => e.ChildrenFolders).WithOptional(e => e.Parent).HasForeignKey(e => e.ParentFk);
            modelBuilder.Entity<Folder>().HasMany(e => e.GraphicViews).WithOptional(e => e.Folder).HasForeignKey(e => e.FolderFk);
            modelBuilder.Entity<Folder>().HasMany(e => e.LogQueries).WithOptional(e => e.Folder).HasForeignKey(e => e.Folder_fk);
            modelBuilder.Entity<Folder>().HasMany(e => e.Nodes).WithOptional(e => e.InternalFolder).HasForeignKey(e => e.FolderFk);
            modelBuilder.Entity<Folder>().HasMany(e => e.Reports).WithOptional(e => e.Folder).HasForeignKey(e => e.Folder_fk);
            modelBuilder.Entity<Folder>().HasMany(e => e.TermTemplates).WithOptional(e => e.Folder).HasForeignKey(e => e.Folder_fk);
            modelBuilder.Entity<Folder>().HasMany(e => e.Users).WithOptional(e => e.InternalFolder).HasForeignKey(e => e.FolderFk);
            #endregion

            #region GlobalSetting
            modelBuilder.Entity<GlobalSetting>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region GraphicLayerType
            modelBuilder.Entity<GraphicLayerType>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region GraphicObject
            modelBuilder.Entity<GraphicObject>().Property(e => e.SqlVersion).IsFixedLength();
            // The actions of a GraphicObject need it through GraphicObjectFk. An action also needs
            // a Method and a Node, as set in those regions.
            modelBuilder.Entity<GraphicObject>().HasMany(e => e.GraphicObjectActions).WithRequired(e => e.GraphicObject).HasForeignKey(e => e.GraphicObjectFk).WillCascadeOnDelete(false);
            #endregion

            #region GraphicObjectAction
            modelBuilder.Entity<GraphicObjectAction>().Property(e => e.SqlVersion).IsFixedLength();
            // Parameters are keyed by ActionFk, a name that does not match the inverse navigation
            // GraphicObjectAction, so HasForeignKey is needed to join them. Each parameter also
            // needs a MethodParamDesc.
            modelBuilder.Entity<GraphicObjectAction>().HasMany(e => e.GraphicObjectActionParams).WithRequired(e => e.GraphicObjectAction).HasForeignKey(e => e.ActionFk).WillCascadeOnDelete(false);
            #endregion

            #region GraphicObjectActionParam
            modelBuilder.Entity<GraphicObjectActionParam>().Property(e => e.SqlVersion).IsFixedLength();
            #endregion

            #region GraphicView
            modelBuilder.Entity<GraphicView>().Property(e => e.TreePath).IsUnicode(false);
            modelBuilder.Entity<GraphicView>().Property(e => e.SqlVersion).IsFixedLength();
            // GraphicObjects require their view and do not cascade. Deleting a view first requires
            // deleting or moving its objects.
            modelBuilder.Entity<GraphicView>().HasMany(e => e.GraphicObjects).WithRequired(e => e.GraphicView).HasForeignKey(e => e.GraphicViewFk).WillCascadeOnDelete(false);
            // Views nest through ParentFk, paired with the navigation InternalParentGraphicView. A
            // top-level view has ParentFk null.
            modelBuilder.Entity<GraphicView>().HasMany(e => e.GraphicViews).WithOptional(e => e.InternalParentGraphicView).HasForeignKey(e => e.ParentFk);
            modelBuilder.Entity<GraphicView>().HasMany(e => e.Nodes).WithOptional(e => e.GraphicView).HasForeignKey(e => e.GraphicViewFk);
            modelBuilder.Entity<GraphicView>().HasMany(e => e.GraphicViewPropertyDatas).WithRequired(e => e.GraphicView).HasForeignKey(e => e.GraphicView_fk).WillCascadeOnDelete(false);
            #endregion

            #region GraphicViewPropertyData
            modelBuilder.Entity<GraphicViewPropertyData>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region Icon
            modelBuilder.Entity<Icon>().Property(e => e.sqlversion).IsFixedLength();
            // Icon is the principal of four required links (events, value descriptions, methods,
            // node types). An icon in use by any of them cannot be deleted.
            modelBuilder.Entity<Icon>().HasMany(e => e.Events).WithRequired(e => e.Icon).HasForeignKey(e => e.IconFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Icon>().HasMany(e => e.EventValueDescs).WithRequired(e => e.Icon).HasForeignKey(e => e.Icon_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Icon>().HasMany(e => e.Methods).WithRequired(e => e.Icon).HasForeignKey(e => e.IconFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Icon>().HasMany(e => e.NodeTypes).WithRequired(e => e.Icon).HasForeignKey(e => e.IconFk).WillCascadeOnDelete(false);
            #endregion

            #region LogQuery
            modelBuilder.Entity<LogQuery>().Property(e => e.sqlversion).IsFixedLength();
            // SourceName is stored as varchar.
            modelBuilder.Entity<LogQuery>().Property(e => e.SourceName).IsUnicode(false);
            #endregion

            #region ManualNodeType
            modelBuilder.Entity<ManualNodeType>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region Method
            // PPageURL is stored as varchar. The NodeType region sets the same facet on PPageUrl,
            // which is spelled differently.
            modelBuilder.Entity<Method>().Property(e => e.PPageURL).IsUnicode(false);
            modelBuilder.Entity<Method>().Property(e => e.DesignerGroup).IsUnicode(false);
            modelBuilder.Entity<Method>().Property(e => e.SqlVersion).IsFixedLength();
            modelBuilder.Entity<Method>().HasMany(e => e.AlarmActions).WithRequired(e => e.Method).HasForeignKey(e => e.Method_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Method>().HasMany(e => e.AutoActions).WithRequired(e => e.Method).HasForeignKey(e => e.Method_fk).WillCascadeOnDelete(false);
            // Method is the principal of two required relationships keyed by Method_fk and
            // TriggerMethod_fk. Where a dependent refers to the same principal type through two
            // keys, EF cannot pair the navigations by convention, so each gets its own inverse
            // (Method, TriggerMethod). Neither cascades.
            modelBuilder.Entity<Method>().HasMany(e => e.AutoActionsTriggerMethods).WithRequired(e => e.TriggerMethod).HasForeignKey(e => e.TriggerMethod_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Method>().HasMany(e => e.GraphicObjectActions).WithRequired(e => e.Method).HasForeignKey(e => e.MethodFk).WillCascadeOnDelete(false);
            // Through the MethodCalls collections on Device, Method and Node, the dependents carry
            // mandatory DeviceFk, MethodFk and NodeFk. The links to Alarm, Cause, Operator and
            // Subscriber are optional.
            modelBuilder.Entity<Method>().HasMany(e => e.MethodCalls).WithRequired(e => e.Method).HasForeignKey(e => e.MethodFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Method>().HasMany(e => e.MethodParamDescs).WithRequired(e => e.Method).HasForeignKey(e => e.Method_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Method>().HasMany(e => e.NodeTypeMethods).WithRequired(e => e.Method).HasForeignKey(e => e.Method_fk).WillCascadeOnDelete(false);
            #endregion

            #region MethodCall
            // SourceIp and Cookie are stored as varchar.
            modelBuilder.Entity<MethodCall>().Property(e => e.SourceIp).IsUnicode(false);
            modelBuilder.Entity<MethodCall>().Property(e => e.Cookie).IsUnicode(false);
            modelBuilder.Entity<MethodCall>().Property(e => e.SqlVersion).IsFixedLength();
            // A MethodCall's parameters need it and are not cascaded. The parameters must be
            // deleted before the call itself.
            modelBuilder.Entity<MethodCall>().HasMany(e => e.MethodCallParams).WithRequired(e => e.MethodCall).HasForeignKey(e => e.MethodCall_fk).WillCascadeOnDelete(false);
            // HasOptional with a parameterless WithMany sets up a one-way link: MethodCall gets a
            // SourceNode navigation keyed by SourceNodeFk, and Node has no matching collection. It
            // is separate from the mandatory NodeFk relationship, so a call can name two different
            // nodes.
            modelBuilder.Entity<MethodCall>().HasOptional(e => e.SourceNode).WithMany().HasForeignKey(e => e.SourceNodeFk);
            // This is also one-way: the optional UserFk has no inverse collection on User.
            modelBuilder.Entity<MethodCall>().HasOptional(e => e.User).WithMany().HasForeignKey(e => e.UserFk);
            #endregion

            #region MethodCallLog
            // SourceIP (spelled differently from MethodCall's SourceIp) is stored as varchar.
            modelBuilder.Entity<MethodCallLog>().Property(e => e.SourceIP).IsUnicode(false);
            modelBuilder.Entity<MethodCallLog>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region MethodCallParam
            modelBuilder.Entity<MethodCallParam>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region MethodParamDesc
            modelBuilder.Entity<MethodParamDesc>().Property(e => e.Name).IsUnicode(false);
            modelBuilder.Entity<MethodParamDesc>().Property(e => e.sqlversion).IsFixedLength();
            // Each parameter kind (alarm-action, auto-action, graphic-object-action and
            // method-call parameters) must point at its MethodParamDesc. A description cannot be
            // deleted while any parameter uses it.
            modelBuilder.Entity<MethodParamDesc>().HasMany(e => e.AlarmActionParams).WithRequired(e => e.MethodParamDesc).HasForeignKey(e => e.MethodParamDesc_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<MethodParamDesc>().HasMany(e => e.AutoActionParams).WithRequired(e => e.MethodParamDesc).HasForeignKey(e => e.MethodParamDesc_fk).WillCascadeOnDelete(false);
            // Here the key is MethodParamDescFk rather than MethodParamDesc_fk, following the
            // dependent class's own property name.
            modelBuilder.Entity<MethodParamDesc>().HasMany(e => e.GraphicObjectActionParams).WithRequired(e => e.MethodParamDesc).HasForeignKey(e => e.MethodParamDescFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<MethodParamDesc>().HasMany(e => e.MethodCallParams).WithRequired(e => e.MethodParamDesc).HasForeignKey(e => e.MethodParamDesc_fk).WillCascadeOnDelete(false);
            #endregion

            #region Node
            modelBuilder.Entity<Node>().Property(e => e.TreePath).IsUnicode(false);
            modelBuilder.Entity<Node>().Property(e => e.DesignerGroup).IsUnicode(false);
            modelBuilder.Entity<Node>().Property(e => e.SqlVersion).IsFixedLength();
            // Access nodes must point at a Node through AccessNodeFk and do not cascade.
            modelBuilder.Entity<Node>().HasMany(e => e.InternalAccessNodes).WithRequired(e => e.InternalAccessNode).HasForeignKey(e => e.AccessNodeFk).WillCascadeOnDelete(false);
            // Two optional pairings, each with a reference navigation of the same name as its
            // collection and its own key (TimeTableInFk and TimeTableOutFk). One dependent row can
            // therefore point at different nodes for in and out.
            modelBuilder.Entity<Node>().HasMany(e => e.InternalAccessScheduleNodeIn).WithOptional(e => e.InternalAccessScheduleNodeIn).HasForeignKey(e => e.TimeTableInFk);
            modelBuilder.Entity<Node>().HasMany(e => e.InternalAccessScheduleNodeOut).WithOptional(e => e.InternalAccessScheduleNodeOut).HasForeignKey(e => e.TimeTableOutFk);
            modelBuilder.Entity<Node>().HasMany(e => e.AccessGroupUserDates).WithOptional(e => e.OwnerNode).HasForeignKey(e => e.OwnerNodeFk);
            modelBuilder.Entity<Node>().HasMany(e => e.AlarmActions).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.AlarmQueues).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.AutoActions).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            // TriggerNode pairs with the inverse navigation Node1 and the nullable key
            // TriggerNode_fk. The required Node_fk link on AutoActions stays a separate
            // relationship.
            modelBuilder.Entity<Node>().HasMany(e => e.TriggerNode).WithOptional(e => e.Node1).HasForeignKey(e => e.TriggerNode_fk);
            modelBuilder.Entity<Node>().HasMany(e => e.ClientMachines).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.DatabaseServers).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.DeviceServers).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.GraphicObjects).WithOptional(e => e.Node).HasForeignKey(e => e.NodeFk);
            modelBuilder.Entity<Node>().HasMany(e => e.GraphicObjectActions).WithRequired(e => e.Node).HasForeignKey(e => e.NodeFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.MethodCalls).WithRequired(e => e.Node).HasForeignKey(e => e.NodeFk).WillCascadeOnDelete(false);
            // Nodes form a tree through ParentFk; a root node has ParentFk null. Deleting a node
            // nulls ParentFk on its loaded children instead of removing them.
            modelBuilder.Entity<Node>().HasMany(e => e.ChildNodes).WithOptional(e => e.ParentNode).HasForeignKey(e => e.ParentFk);
            modelBuilder.Entity<Node>().HasMany(e => e.NodeDatas).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.NodeParams).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.NodeReferences).WithRequired(e => e.Node).HasForeignKey(e => e.OwnerNode_fk).WillCascadeOnDelete(false);
            // Two required keys, OwnerNodeFk and TargetNodeFk, tie these dependents to nodes, and
            // neither cascades. If the two collections hold the same type, cascading both would
            // give SQL Server two paths from Node to one table, which it refuses when the schema
            // is generated from this model.
            modelBuilder.Entity<Node>().HasMany(e => e.OwnerNodes).WithRequired(e => e.OwnerNode).HasForeignKey(e => e.OwnerNodeFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.TargetNodes).WithRequired(e => e.TargetNode).HasForeignKey(e => e.TargetNodeFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.NodeTags).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.NoteSubjects).WithOptional(e => e.Node).HasForeignKey(e => e.Node_fk);
            modelBuilder.Entity<Node>().HasMany(e => e.OperatorGroups).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.PresenceZones).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            // PresenceZoneMembers link to the node through DoorEnv_fk, a name that matches neither
            // the navigation nor the principal, so only this call binds it. A member also needs a
            // PresenceZone.
            modelBuilder.Entity<Node>().HasMany(e => e.PresenceZoneMembers).WithRequired(e => e.Node).HasForeignKey(e => e.DoorEnv_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.Subscribers).WithOptional(e => e.Node).HasForeignKey(e => e.NodeFk);
            modelBuilder.Entity<Node>().HasMany(e => e.Terms).WithRequired(e => e.Node).HasForeignKey(e => e.NodeFk).WillCascadeOnDelete(false);
            // The node collection is named TermState in the singular. Its rows also need an Event
            // and a Term through EventFk and TermFk, as set in those regions.
            modelBuilder.Entity<Node>().HasMany(e => e.TermState).WithRequired(e => e.Node).HasForeignKey(e => e.NodeFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.TermExpressions).WithRequired(e => e.Node).HasForeignKey(e => e.OwnerNode_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.TermLocks).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.TimeTableSegments).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Node>().HasMany(e => e.NodePropertyDatas).WithRequired(e => e.Node).HasForeignKey(e => e.Node_fk).WillCascadeOnDelete(false);
            #endregion

            #region NodePropertyDefinition
            // Label is stored as varchar.
            modelBuilder.Entity<NodePropertyDefinition>().Property(e => e.Label).IsUnicode(false);
            modelBuilder.Entity<NodePropertyDefinition>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region NodePropertyData
            modelBuilder.Entity<NodePropertyData>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region NodeData
            modelBuilder.Entity<NodeData>().Property(e => e.Name).IsUnicode(false);
            modelBuilder.Entity<NodeData>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region NodeParam
            modelBuilder.Entity<NodeParam>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region NodeReference
            // ReferenceTable and Settings are varchar columns. The owning node is bound through
            // OwnerNode_fk in the Node region.
            modelBuilder.Entity<NodeReference>().Property(e => e.ReferenceTable).IsUnicode(false);
            modelBuilder.Entity<NodeReference>().Property(e => e.Settings).IsUnicode(false);
            modelBuilder.Entity<NodeReference>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region NodeRelation
            modelBuilder.Entity<NodeRelation>().Property(e => e.SqlVersion).IsFixedLength();
            #endregion

            #region NodeTag
            modelBuilder.Entity<NodeTag>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region NodeType
            // PPageUrl is stored as varchar.
            modelBuilder.Entity<NodeType>().Property(e => e.PPageUrl).IsUnicode(false);
            modelBuilder.Entity<NodeType>().Property(e => e.DesignerGroup).IsUnicode(false);
            modelBuilder.Entity<NodeType>().Property(e => e.SqlVersion).IsFixedLength();
            // NodeType appears twice on ManualNodeType-style rows, as child (ChildType_fk) and as
            // parent (ParentType_fk). Both are required and explicitly paired, because EF cannot
            // tell two links to the same principal apart by convention.
            modelBuilder.Entity<NodeType>().HasMany(e => e.ManualNodeTypes).WithRequired(e => e.ChildNodeType).HasForeignKey(e => e.ChildType_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<NodeType>().HasMany(e => e.ManualNodeTypes1).WithRequired(e => e.ParentNodeType).HasForeignKey(e => e.ParentType_fk).WillCascadeOnDelete(false);
            // Every Node needs a NodeType, so a node type cannot be deleted while nodes of that
            // type exist.
            modelBuilder.Entity<NodeType>().HasMany(e => e.Nodes).WithRequired(e => e.NodeType).HasForeignKey(e => e.NodeTypeFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<NodeType>().HasMany(e => e.NodeTypeEvents).WithRequired(e => e.NodeType).HasForeignKey(e => e.NodeType_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<NodeType>().HasMany(e => e.NodeTypeMethods).WithRequired(e => e.NodeType).HasForeignKey(e => e.NodeType_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<NodeType>().HasMany(e => e.NodeTypeParamDescs).WithRequired(e => e.NodeType).HasForeignKey(e => e.NodeType_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<NodeType>().HasMany(e => e.TermTemplateConfigs).WithRequired(e => e.NodeType).HasForeignKey(e => e.NodeType_fk).WillCascadeOnDelete(false);
            #endregion

            #region NodeTypeEvent
            modelBuilder.Entity<NodeTypeEvent>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region NodeTypeMethod
            modelBuilder.Entity<NodeTypeMethod>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region NodeTypeParamDesc
            modelBuilder.Entity<NodeTypeParamDesc>().Property(e => e.Name).IsUnicode(false);
            modelBuilder.Entity<NodeTypeParamDesc>().Property(e => e.sqlversion).IsFixedLength();
            // A node parameter needs both its NodeTypeParamDesc and its Node (Node_fk in the Node
            // region).
            modelBuilder.Entity<NodeTypeParamDesc>().HasMany(e => e.NodeParams).WithRequired(e => e.NodeTypeParamDesc).HasForeignKey(e => e.NodeTypeParamDesc_fk).WillCascadeOnDelete(false);
            #endregion

            #region Note
            modelBuilder.Entity<Note>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region NoteSubject
            modelBuilder.Entity<NoteSubject>().Property(e => e.sqlversion).IsFixedLength();
            // Notes need a NoteSubject; their Operator_fk is optional. NoteSubjects may also hang
            // off a Node or an Operator, both optionally.
            modelBuilder.Entity<NoteSubject>().HasMany(e => e.Notes).WithRequired(e => e.NoteSubject).HasForeignKey(e => e.NoteSubject_fk).WillCascadeOnDelete(false);
            #endregion

            #region Operator
            // DefaultLanguage is stored as varchar.
            modelBuilder.Entity<Operator>().Property(e => e.DefaultLanguage).IsUnicode(false);
            modelBuilder.Entity<Operator>().Property(e => e.sqlversion).IsFixedLength();
            modelBuilder.Entity<Operator>().HasMany(e => e.ClientConfigs).WithRequired(e => e.Operator).HasForeignKey(e => e.Operator_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Operator>().HasMany(e => e.ClientRoles).WithOptional(e => e.Operator).HasForeignKey(e => e.Operator_fk);
            modelBuilder.Entity<Operator>().HasMany(e => e.MethodCalls).WithOptional(e => e.Operator).HasForeignKey(e => e.OperatorFk);
            modelBuilder.Entity<Operator>().HasMany(e => e.Notes).WithOptional(e => e.Operator).HasForeignKey(e => e.Operator_fk);
            modelBuilder.Entity<Operator>().HasMany(e => e.NoteSubjects).WithOptional(e => e.Operator).HasForeignKey(e => e.Operator_fk);
            modelBuilder.Entity<Operator>().HasMany(e => e.OperatorGroupMembers).WithRequired(e => e.Operator).HasForeignKey(e => e.Operator_fk).WillCascadeOnDelete(false);
            // Operator has two links to OperatorNotes: a required owner through Owner_fk and an
            // optional sender through Sender_fk, paired with the navigations Operator and
            // Operator1. Deleting an operator that owns notes is refused; deleting one that only
            // sent notes nulls Sender_fk on loaded rows.
            modelBuilder.Entity<Operator>().HasMany(e => e.OperatorNotes).WithRequired(e => e.Operator).HasForeignKey(e => e.Owner_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Operator>().HasMany(e => e.OperatorNotes1).WithOptional(e => e.Operator1).HasForeignKey(e => e.Sender_fk);
            modelBuilder.Entity<Operator>().HasMany(e => e.Subscribers).WithOptional(e => e.Operator).HasForeignKey(e => e.OperatorFk);
            #endregion

            #region OperatorGroup
            modelBuilder.Entity<OperatorGroup>().Property(e => e.sqlversion).IsFixedLength();
            modelBuilder.Entity<OperatorGroup>().HasMany(e => e.OperatorGroupMembers).WithRequired(e => e.OperatorGroup).HasForeignKey(e => e.OperatorGroup_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<OperatorGroup>().HasMany(e => e.OperatorGroupSegmentationProfiles).WithRequired(e => e.OperatorGroup).HasForeignKey(e => e.OperatorGroup_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<OperatorGroup>().HasMany(e => e.ProfileAccesses).WithRequired(e => e.OperatorGroup).HasForeignKey(e => e.OperatorGroup_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<OperatorGroup>().HasMany(e => e.Subscribers).WithOptional(e => e.OperatorGroup).HasForeignKey(e => e.OperatorGroupFk);
            // Through Operator, OperatorGroup and OperatorGroupMember, ClientConfigs rows carry
            // three mandatory keys (Operator_fk, OperatorGroup_fk, OperatorGroupMember_fk). None
            // of them cascades.
            modelBuilder.Entity<OperatorGroup>().HasMany(e => e.ClientConfigs).WithRequired(e => e.OperatorGroup).HasForeignKey(e => e.OperatorGroup_fk).WillCascadeOnDelete(false);
            #endregion

            #region OperatorGroupMember
            modelBuilder.Entity<OperatorGroupMember>().Property(e => e.sqlversion).IsFixedLength();
            modelBuilder.Entity<OperatorGroupMember>().HasMany(e => e.ClientConfigs).WithRequired(e => e.OperatorGroupMember).HasForeignKey(e => e.OperatorGroupMember_fk).WillCascadeOnDelete(false);
            #endregion

            #region OperatorGroupSegmentationProfile
            modelBuilder.Entity<OperatorGroupSegmentationProfile>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region OperatorLog
            // ObjectTable and ClientName are stored as varchar.
            modelBuilder.Entity<OperatorLog>().Property(e => e.ObjectTable).IsUnicode(false);
            modelBuilder.Entity<OperatorLog>().Property(e => e.ClientName).IsUnicode(false);
            modelBuilder.Entity<OperatorLog>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region OperatorNote
            modelBuilder.Entity<OperatorNote>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region PresenceZone
            modelBuilder.Entity<PresenceZone>().Property(e => e.sqlversion).IsFixedLength();
            // Presence-zone members and users both need their zone. Members also need a node
            // (DoorEnv_fk) and users need a User (User_fk), as set in those regions.
            modelBuilder.Entity<PresenceZone>().HasMany(e => e.PresenceZoneMembers).WithRequired(e => e.PresenceZone).HasForeignKey(e => e.PresenceZone_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<PresenceZone>().HasMany(e => e.PresenceZoneUsers).WithRequired(e => e.PresenceZone).HasForeignKey(e => e.PresenceZone_fk).WillCascadeOnDelete(false);
            #endregion

            #region PresenceZoneLog
            modelBuilder.Entity<PresenceZoneLog>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region PresenceZoneMember
            modelBuilder.Entity<PresenceZoneMember>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region PresenceZoneUser
            modelBuilder.Entity<PresenceZoneUser>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region ProfileAccess
            modelBuilder.Entity<ProfileAccess>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region Replication_State
            // Only two varchar facets are set for this entity; its other columns keep the
            // conventional mapping.
            modelBuilder.Entity<Replication_State>().Property(e => e.HostName).IsUnicode(false);
            modelBuilder.Entity<Replication_State>().Property(e => e.AppName).IsUnicode(false);
            #endregion

            #region Report
            modelBuilder.Entity<Report>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region SearchQuery
            modelBuilder.Entity<SearchQuery>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region SegmentationProfile
            modelBuilder.Entity<SegmentationProfile>().Property(e => e.sqlversion).IsFixedLength();
            // Most links from SegmentationProfile are optional, so a profile can be deleted and EF
            // nulls the key on loaded dependents. The exceptions are
            // OperatorGroupSegmentationProfiles and SelectedSegmentationProfiles, which are
            // required and do not cascade.
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.AccessGroups).WithOptional(e => e.SegmentationProfile).HasForeignKey(e => e.SegmentationProfileFk);
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.AlarmTypes).WithOptional(e => e.SegmentationProfile).HasForeignKey(e => e.SegmentationProfileFk);
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.CardLayouts).WithOptional(e => e.SegmentationProfile).HasForeignKey(e => e.SegmentationProfileFk);
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.CardProfiles).WithOptional(e => e.SegmentationProfile).HasForeignKey(e => e.SegmentationProfileFk);
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.ClientRoles).WithOptional(e => e.SegmentationProfile).HasForeignKey(e => e.SegmentationProfile_fk);
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.GraphicViews).WithOptional(e => e.SegmentationProfile).HasForeignKey(e => e.SegmentationProfileFk);
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.LogQueries).WithOptional(e => e.SegmentationProfile).HasForeignKey(e => e.SegmentationProfile_fk);
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.Nodes).WithOptional(e => e.SegmentationProfile).HasForeignKey(e => e.SegmentationProfileFk);
            // OperatorGroups refer to a profile through DefaultProfile_fk, a name unrelated to the
            // navigation, so HasForeignKey binds it.
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.OperatorGroups).WithOptional(e => e.SegmentationProfile).HasForeignKey(e => e.DefaultProfile_fk);
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.OperatorGroupSegmentationProfiles).WithRequired(e => e.SegmentationProfile).HasForeignKey(e => e.SegmentationProfile_fk).WillCascadeOnDelete(false);
            // ProfileAccesses use Profile_fk for the profile, which is optional. The OperatorGroup
            // region makes OperatorGroup_fk mandatory, and the Term region adds an optional
            // LimitTerm_fk.
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.ProfileAccesses).WithOptional(e => e.SegmentationProfile).HasForeignKey(e => e.Profile_fk);
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.Reports).WithOptional(e => e.SegmentationProfile).HasForeignKey(e => e.SegmentationProfile_fk);
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.SelectedSegmentationProfiles).WithRequired(e => e.SegmentationProfile).HasForeignKey(e => e.SegmentationProfile_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.TermTemplates).WithOptional(e => e.SegmentationProfile).HasForeignKey(e => e.SegmentationProfile_fk);
            modelBuilder.Entity<SegmentationProfile>().HasMany(e => e.Users).WithOptional(e => e.SegmentationProfile).HasForeignKey(e => e.SegmentationProfileFk);
            #endregion

            #region SelectedSegmentationProfile
            modelBuilder.Entity<SelectedSegmentationProfile>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region SpecialDay
            modelBuilder.Entity<SpecialDay>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region Subscriber
            // OwnerId is stored as varchar.
            modelBuilder.Entity<Subscriber>().Property(e => e.OwnerId).IsUnicode(false);
            modelBuilder.Entity<Subscriber>().Property(e => e.SqlVersion).IsFixedLength();
            // Method calls may name a Subscriber. The snapshot, DB-state, selected-profile and
            // lock rows need one and do not cascade.
            modelBuilder.Entity<Subscriber>().HasMany(e => e.MethodCalls).WithOptional(e => e.Subscriber).HasForeignKey(e => e.SubscriberFk);
            modelBuilder.Entity<Subscriber>().HasMany(e => e.SelectedSegmentationProfiles).WithRequired(e => e.Subscriber).HasForeignKey(e => e.Subscriber_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Subscriber>().HasMany(e => e.SubscriberDbSnapshots).WithRequired(e => e.Subscriber).HasForeignKey(e => e.Subscriber_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Subscriber>().HasMany(e => e.SubscriberDbStates).WithRequired(e => e.Subscriber).HasForeignKey(e => e.Subscriber_fk).WillCascadeOnDelete(false);
            // This required link keeps the conventional cascade, unlike the other Subscriber
            // links. Deleting a Subscriber also deletes its SubscriberStates rows, but the other
            // dependents here must be gone first or the delete is refused.
            modelBuilder.Entity<Subscriber>().HasMany(e => e.SubscriberStates).WithRequired(e => e.Subscriber).HasForeignKey(e => e.Subscriber_fk);
            modelBuilder.Entity<Subscriber>().HasMany(e => e.TermLocks).WithRequired(e => e.Subscriber).HasForeignKey(e => e.Subscriber_fk).WillCascadeOnDelete(false);
            #endregion

            #region Subscriber_DbSnapshot
            modelBuilder.Entity<Subscriber_DbSnapshot>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region Subscriber_DbState
            modelBuilder.Entity<Subscriber_DbState>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region Subscriber_State
            // HostName and AppName are varchar, as on DeviceFailover_Ping and Replication_State.
            modelBuilder.Entity<Subscriber_State>().Property(e => e.HostName).IsUnicode(false);
            modelBuilder.Entity<Subscriber_State>().Property(e => e.AppName).IsUnicode(false);
            modelBuilder.Entity<Subscriber_State>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region Symbol
            modelBuilder.Entity<Symbol>().Property(e => e.SqlVersion).IsFixedLength();
            // Node types may name a default symbol. Deleting a Symbol nulls DefaultSymbolFk on
            // loaded node types.
            modelBuilder.Entity<Symbol>().HasMany(e => e.NodeTypes).WithOptional(e => e.DefaultSymbol).HasForeignKey(e => e.DefaultSymbolFk);
            #endregion

            #region TableSeed
            modelBuilder.Entity<TableSeed>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region Tag
            modelBuilder.Entity<Tag>().Property(e => e.sqlversion).IsFixedLength();
            // NodeTags need a Tag and a Node (Node_fk); neither link cascades.
            modelBuilder.Entity<Tag>().HasMany(e => e.NodeTags).WithRequired(e => e.Tag).HasForeignKey(e => e.Tag_fk).WillCascadeOnDelete(false);
            #endregion

            #region Term
            modelBuilder.Entity<Term>().Property(e => e.SqlVersion).IsFixedLength();
            // Term is the principal of required Alarms, AlarmTypeLimits and TermStates. A term in
            // use by any of these cannot be deleted.
            modelBuilder.Entity<Term>().HasMany(e => e.Alarms).WithRequired(e => e.Term).HasForeignKey(e => e.TermFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<Term>().HasMany(e => e.AlarmTypeLimits).WithRequired(e => e.Term).HasForeignKey(e => e.Term_fk).WillCascadeOnDelete(false);
            // Term has two optional links to the AutoActions collections, keyed by LimitTerm_fk
            // and TriggerTerm_fk and paired with the navigations Term and Term1. ProfileAccesses
            // also reuse a key named LimitTerm_fk on their own class.
            modelBuilder.Entity<Term>().HasMany(e => e.AutoActions).WithOptional(e => e.Term).HasForeignKey(e => e.LimitTerm_fk);
            modelBuilder.Entity<Term>().HasMany(e => e.AutoActions1).WithOptional(e => e.Term1).HasForeignKey(e => e.TriggerTerm_fk);
            modelBuilder.Entity<Term>().HasMany(e => e.GraphicObjects).WithOptional(e => e.Term).HasForeignKey(e => e.TermFk);
            modelBuilder.Entity<Term>().HasMany(e => e.ProfileAccesses).WithOptional(e => e.Term).HasForeignKey(e => e.LimitTerm_fk);
            modelBuilder.Entity<Term>().HasMany(e => e.TermStates).WithRequired(e => e.Term).HasForeignKey(e => e.TermFk).WillCascadeOnDelete(false);
            #endregion

            #region TermState
            // Cookie is stored as varchar, as on Alarm and MethodCall.
            modelBuilder.Entity<Term_State>().Property(e => e.Cookie).IsUnicode(false);
            modelBuilder.Entity<Term_State>().Property(e => e.SqlVersion).IsFixedLength();
            #endregion

            #region TermExpression
            modelBuilder.Entity<TermExpression>().Property(e => e.TreePath).IsUnicode(false);
            modelBuilder.Entity<TermExpression>().Property(e => e.sqlversion).IsFixedLength();
            // Terms may belong to an expression through ExpressionFk. Deleting an expression nulls
            // that key on loaded terms.
            modelBuilder.Entity<TermExpression>().HasMany(e => e.Terms).WithOptional(e => e.TermExpression).HasForeignKey(e => e.ExpressionFk);
            // Expressions nest through Parent_fk, paired with the navigations TermExpression1 and
            // TermExpression2. A top-level expression has Parent_fk null.
            modelBuilder.Entity<TermExpression>().HasMany(e => e.TermExpression1).WithOptional(e => e.TermExpression2).HasForeignKey(e => e.Parent_fk);
            #endregion

            #region TermLock
            modelBuilder.Entity<TermLock>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region TermLog
            modelBuilder.Entity<TermLog>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region TermTemplate
            modelBuilder.Entity<TermTemplate>().Property(e => e.sqlversion).IsFixedLength();
            // Devices may use a term template through TermTemplateFk. Template configs need it,
            // and also need an Event and a NodeType.
            modelBuilder.Entity<TermTemplate>().HasMany(e => e.Devices).WithOptional(e => e.TermTemplate).HasForeignKey(e => e.TermTemplateFk);
            modelBuilder.Entity<TermTemplate>().HasMany(e => e.TermTemplateConfigs).WithRequired(e => e.TermTemplate).HasForeignKey(e => e.TermTemplate_fk).WillCascadeOnDelete(false);
            #endregion

            #region TermTemplateConfig
            modelBuilder.Entity<TermTemplateConfig>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region TimeTableSegment
            modelBuilder.Entity<TimeTableSegment>().Property(e => e.sqlversion).IsFixedLength();
            #endregion

            #region User
            // PinCode is stored as varchar.
            modelBuilder.Entity<User>().Property(e => e.PinCode).IsUnicode(false);
            modelBuilder.Entity<User>().Property(e => e.SqlVersion).IsFixedLength();
            modelBuilder.Entity<User>().Property(e => e.AllowAutomaticDeletion);
            // Pairs User.InternalAccessGroups with AccessGroup.InternalPrivateUser through the
            // nullable PrivateUserFk. Deleting a user nulls that key on loaded access groups
            // instead of deleting them.
            modelBuilder.Entity<User>().HasMany(e => e.InternalAccessGroups).WithOptional(e => e.InternalPrivateUser).HasForeignKey(e => e.PrivateUserFk);
            // Every other User relationship is required and non-cascading. A user can be deleted
            // only after its access-group links, cards, presence-zone entries, bitmaps and data
            // rows are removed.
            modelBuilder.Entity<User>().HasMany(e => e.AccessGroupUsers).WithRequired(e => e.User).HasForeignKey(e => e.UserFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<User>().HasMany(e => e.Cards).WithRequired(e => e.User).HasForeignKey(e => e.UserFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<User>().HasMany(e => e.InternalPresenceZoneUsers).WithRequired(e => e.User).HasForeignKey(e => e.User_fk).WillCascadeOnDelete(false);
            modelBuilder.Entity<User>().HasMany(e => e.UserBitmaps).WithRequired(e => e.User).HasForeignKey(e => e.UserFk).WillCascadeOnDelete(false);
            modelBuilder.Entity<User>().HasMany(e => e.UserDatas).WithRequired(e => e.User).HasForeignKey(e => e.UserFk).WillCascadeOnDelete(false);
            #endregion

            #region UserBitmap
            modelBuilder.Entity<UserBitmap>().Property(e => e.SqlVersion).IsFixedLength();
            #endregion

            #region UserData
            modelBuilder.Entity<UserData>().Property(e => e.UserFk);
            modelBuilder.Entity<UserData>().Property(e => e.UserDataFieldFk);
            // UserData rows need both a User (UserFk) and a UserDataField (UserDataFieldFk), as
            // set in those regions.
            modelBuilder.Entity<UserData>().Property(e => e.SqlVersion).IsFixedLength();
            #endregion

            #region UserDataField
            modelBuilder.Entity<UserDataField>().Property(e => e.DesignerGroup).IsUnicode(false);
            modelBuilder.Entity<UserDataField>().Property(e => e.SqlVersion).IsFixedLength();
            // The collection InternalUserDatas is paired with the navigation UserDataField through
            // UserDataFieldFk. A field cannot be deleted while data rows use it.
            modelBuilder.Entity<UserDataField>().HasMany(e => e.InternalUserDatas).WithRequired(e => e.UserDataField).HasForeignKey(e => e.UserDataFieldFk).WillCascadeOnDelete(false);
            #endregion

            #region AlarmDetailLog
            // Only the version column facet is set for this entity; the rest of its mapping
            // follows convention.
            modelBuilder.Entity<AlarmDetailLog>().Property(e => e.SqlVersion).IsFixedLength();
            #endregion
       }

    }

    #endregion

}
