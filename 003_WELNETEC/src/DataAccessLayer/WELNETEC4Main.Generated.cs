/*
 * Typed entry points to the main database on this context class. Each table property looks up its
 * table with GetTable by entity type on every access and casts the result, so callers get typed
 * queries with no cast of their own. Each Sp or Fn method passes its own MethodInfo and its
 * arguments, in declaration order, to ExecuteMethodCallScalar for a single value or to
 * ExecuteMethodCallEnumerable for rows. No member keeps state or checks an argument, so every
 * rejection and every error comes from the backend or the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    // The tables of the main database and the wrappers of its stored procedures and functions.
    // Each wrapper hands its own MethodInfo to the backend, which calls the mapped procedure of
    // the same name.
    public partial class WELNETEC4Main
    {
        /// <summary>
        /// Nothing is cached in the property. Each read calls GetTable with the entity type and
        /// returns whatever table object the context holds for it at that moment. The cast throws
        /// InvalidCastException if that object is not a DatastoreTable&lt;AccessGroup&gt; or a
        /// class derived from it.
        /// </summary>
        public DatastoreTable<AccessGroup> AccessGroups => (DatastoreTable<AccessGroup>)GetTable(typeof(AccessGroup));
        public DatastoreTable<AccessGroupMember> AccessGroupMembers => (DatastoreTable<AccessGroupMember>)GetTable(typeof(AccessGroupMember));
        public DatastoreTable<AccessGroupUser> AccessGroupUsers => (DatastoreTable<AccessGroupUser>)GetTable(typeof(AccessGroupUser));
        public DatastoreTable<AccessGroupUserDate> AccessGroupUserDates => (DatastoreTable<AccessGroupUserDate>)GetTable(typeof(AccessGroupUserDate));
        /// <summary>
        /// AccessLog is exposed as a DatabaseTable, not a DatastoreTable. If GetTable ever returns
        /// the other kind of table for this type, reading the property throws InvalidCastException
        /// until its declared type is changed to match.
        /// </summary>
        public DatabaseTable<AccessLog> AccessLogs => (DatabaseTable<AccessLog>)GetTable(typeof(AccessLog));
        public DatastoreTable<Alarm> Alarms => (DatastoreTable<Alarm>)GetTable(typeof(Alarm));
        public DatastoreTable<AlarmAction> AlarmActions => (DatastoreTable<AlarmAction>)GetTable(typeof(AlarmAction));
        public DatabaseTable<AlarmActionLog> AlarmActionLogs => (DatabaseTable<AlarmActionLog>)GetTable(typeof(AlarmActionLog));
        public DatastoreTable<AlarmActionParam> AlarmActionParams => (DatastoreTable<AlarmActionParam>)GetTable(typeof(AlarmActionParam));
        public DatabaseTable<AlarmActionParamLog> AlarmActionParamLogs => (DatabaseTable<AlarmActionParamLog>)GetTable(typeof(AlarmActionParamLog));
        public DatabaseTable<AlarmDetailLog> AlarmDetailLogs => (DatabaseTable<AlarmDetailLog>)GetTable(typeof(AlarmDetailLog));
        /// <summary>
        /// AlarmLog is a DatastoreTable, although AlarmActionLog, AlarmDetailLog and AlarmNoteLog
        /// around it are DatabaseTable. AreaOfResponsibilityLog and PresenceZoneLog are also
        /// DatastoreTable. The declared type decides which table class callers work with, so it has
        /// to agree with what GetTable returns for the entity type.
        /// </summary>
        public DatastoreTable<AlarmLog> AlarmLogs => (DatastoreTable<AlarmLog>)GetTable(typeof(AlarmLog));
        public DatabaseTable<AlarmNoteLog> AlarmNoteLogs => (DatabaseTable<AlarmNoteLog>)GetTable(typeof(AlarmNoteLog));
        public DatastoreTable<AlarmQueue> AlarmQueues => (DatastoreTable<AlarmQueue>)GetTable(typeof(AlarmQueue));
        public DatastoreTable<AlarmType> AlarmTypes => (DatastoreTable<AlarmType>)GetTable(typeof(AlarmType));
        public DatastoreTable<AlarmTypeLimit> AlarmTypeLimits => (DatastoreTable<AlarmTypeLimit>)GetTable(typeof(AlarmTypeLimit));
        /// <summary>
        /// The property name is the type name with an s appended, giving AreaOfResponsibilitys here
        /// and LogQuerys and SearchQuerys below. Renaming such a public property to a regular
        /// plural breaks every caller that uses the current name.
        /// </summary>
        public DatastoreTable<AreaOfResponsibility> AreaOfResponsibilitys => (DatastoreTable<AreaOfResponsibility>)GetTable(typeof(AreaOfResponsibility));
        public DatastoreTable<AreaOfResponsibilityExpression> AreaOfResponsibilityExpressions => (DatastoreTable<AreaOfResponsibilityExpression>)GetTable(typeof(AreaOfResponsibilityExpression));
        public DatastoreTable<AreaOfResponsibilityFailover> AreaOfResponsibilityFailovers => (DatastoreTable<AreaOfResponsibilityFailover>)GetTable(typeof(AreaOfResponsibilityFailover));
        public DatastoreTable<AreaOfResponsibilityFilter> AreaOfResponsibilityFilters => (DatastoreTable<AreaOfResponsibilityFilter>)GetTable(typeof(AreaOfResponsibilityFilter));
        public DatastoreTable<AreaOfResponsibilityFilterAlarmType> AreaOfResponsibilityFilterAlarmTypes => (DatastoreTable<AreaOfResponsibilityFilterAlarmType>)GetTable(typeof(AreaOfResponsibilityFilterAlarmType));
        public DatastoreTable<AreaOfResponsibilityFilterParam> AreaOfResponsibilityFilterParams => (DatastoreTable<AreaOfResponsibilityFilterParam>)GetTable(typeof(AreaOfResponsibilityFilterParam));
        public DatastoreTable<AreaOfResponsibilityLog> AreaOfResponsibilityLogs => (DatastoreTable<AreaOfResponsibilityLog>)GetTable(typeof(AreaOfResponsibilityLog));
        public DatastoreTable<AreaOfResponsibilityMember> AreaOfResponsibilityMembers => (DatastoreTable<AreaOfResponsibilityMember>)GetTable(typeof(AreaOfResponsibilityMember));
        public DatastoreTable<AreaOfResponsibilityOperator> AreaOfResponsibilityOperators => (DatastoreTable<AreaOfResponsibilityOperator>)GetTable(typeof(AreaOfResponsibilityOperator));
        public DatastoreTable<AutoAction> AutoActions => (DatastoreTable<AutoAction>)GetTable(typeof(AutoAction));
        public DatastoreTable<AutoActionParam> AutoActionParams => (DatastoreTable<AutoActionParam>)GetTable(typeof(AutoActionParam));
        public DatastoreTable<Calendar> Calendars => (DatastoreTable<Calendar>)GetTable(typeof(Calendar));
        public DatastoreTable<Card> Cards => (DatastoreTable<Card>)GetTable(typeof(Card));
        public DatastoreTable<CardLayout> CardLayouts => (DatastoreTable<CardLayout>)GetTable(typeof(CardLayout));
        public DatastoreTable<CardProfile> CardProfiles => (DatastoreTable<CardProfile>)GetTable(typeof(CardProfile));
        public DatastoreTable<CardProfileField> CardProfileFields => (DatastoreTable<CardProfileField>)GetTable(typeof(CardProfileField));
        public DatastoreTable<Cause> Causes => (DatastoreTable<Cause>)GetTable(typeof(Cause));
        public DatastoreTable<ClientConfig> ClientConfigs => (DatastoreTable<ClientConfig>)GetTable(typeof(ClientConfig));
        public DatastoreTable<ClientRole> ClientRoles => (DatastoreTable<ClientRole>)GetTable(typeof(ClientRole));
        public DatastoreTable<DatabaseServer> DatabaseServers => (DatastoreTable<DatabaseServer>)GetTable(typeof(DatabaseServer));
        public DatastoreTable<DayType> DayTypes => (DatastoreTable<DayType>)GetTable(typeof(DayType));
        public DatastoreTable<DbVersion> DbVersions => (DatastoreTable<DbVersion>)GetTable(typeof(DbVersion));
        public DatastoreTable<Device> Devices => (DatastoreTable<Device>)GetTable(typeof(Device));
        public DatastoreTable<DeviceFailover> DeviceFailovers => (DatastoreTable<DeviceFailover>)GetTable(typeof(DeviceFailover));
        public DatastoreTable<DeviceServer> DeviceServers => (DatastoreTable<DeviceServer>)GetTable(typeof(DeviceServer));
        public DatastoreTable<DeviceType> DeviceTypes => (DatastoreTable<DeviceType>)GetTable(typeof(DeviceType));
        public DatastoreTable<DeviceTypeResource> DeviceTypeResources => (DatastoreTable<DeviceTypeResource>)GetTable(typeof(DeviceTypeResource));
        public DatastoreTable<Event> Events => (DatastoreTable<Event>)GetTable(typeof(Event));
        public DatastoreTable<EventValueDesc> EventValueDescs => (DatastoreTable<EventValueDesc>)GetTable(typeof(EventValueDesc));
        public DatastoreTable<Folder> Folders => (DatastoreTable<Folder>)GetTable(typeof(Folder));
        public DatastoreTable<GlobalSetting> GlobalSettings => (DatastoreTable<GlobalSetting>)GetTable(typeof(GlobalSetting));
        public DatastoreTable<GraphicLayerType> GraphicLayerTypes => (DatastoreTable<GraphicLayerType>)GetTable(typeof(GraphicLayerType));
        public DatastoreTable<GraphicObject> GraphicObjects => (DatastoreTable<GraphicObject>)GetTable(typeof(GraphicObject));
        public DatastoreTable<GraphicObjectAction> GraphicObjectActions => (DatastoreTable<GraphicObjectAction>)GetTable(typeof(GraphicObjectAction));
        public DatastoreTable<GraphicObjectActionParam> GraphicObjectActionParams => (DatastoreTable<GraphicObjectActionParam>)GetTable(typeof(GraphicObjectActionParam));
        public DatastoreTable<GraphicView> GraphicViews => (DatastoreTable<GraphicView>)GetTable(typeof(GraphicView));
        public DatastoreTable<GraphicViewPropertyData> GraphicViewPropertyDatas => (DatastoreTable<GraphicViewPropertyData>)GetTable(typeof(GraphicViewPropertyData));
        public DatastoreTable<HostMachine> HostMachines => (DatastoreTable<HostMachine>)GetTable(typeof(HostMachine));
        public DatastoreTable<Icon> Icons => (DatastoreTable<Icon>)GetTable(typeof(Icon));
        public DatastoreTable<LogQuery> LogQuerys => (DatastoreTable<LogQuery>)GetTable(typeof(LogQuery));
        public DatastoreTable<ManualNodeType> ManualNodeTypes => (DatastoreTable<ManualNodeType>)GetTable(typeof(ManualNodeType));
        public DatastoreTable<Method> Methods => (DatastoreTable<Method>)GetTable(typeof(Method));
        public DatastoreTable<MethodCall> MethodCalls => (DatastoreTable<MethodCall>)GetTable(typeof(MethodCall));
        public DatabaseTable<MethodCallLog> MethodCallLogs => (DatabaseTable<MethodCallLog>)GetTable(typeof(MethodCallLog));
        public DatastoreTable<MethodCallParam> MethodCallParams => (DatastoreTable<MethodCallParam>)GetTable(typeof(MethodCallParam));
        public DatastoreTable<MethodParamDesc> MethodParamDescs => (DatastoreTable<MethodParamDesc>)GetTable(typeof(MethodParamDesc));
        public DatastoreTable<Node> Nodes => (DatastoreTable<Node>)GetTable(typeof(Node));
        public DatastoreTable<NodeDefaultObject> NodeDefaultObjects => (DatastoreTable<NodeDefaultObject>)GetTable(typeof(NodeDefaultObject));
        public DatastoreTable<NodeParam> NodeParams => (DatastoreTable<NodeParam>)GetTable(typeof(NodeParam));
        public DatastoreTable<NodePropertyData> NodePropertyDatas => (DatastoreTable<NodePropertyData>)GetTable(typeof(NodePropertyData));
        public DatastoreTable<NodePropertyDefinition> NodePropertyDefinitions => (DatastoreTable<NodePropertyDefinition>)GetTable(typeof(NodePropertyDefinition));
        public DatastoreTable<NodeReference> NodeReferences => (DatastoreTable<NodeReference>)GetTable(typeof(NodeReference));
        public DatastoreTable<NodeRelation> NodeRelations => (DatastoreTable<NodeRelation>)GetTable(typeof(NodeRelation));
        public DatastoreTable<NodeTag> NodeTags => (DatastoreTable<NodeTag>)GetTable(typeof(NodeTag));
        public DatastoreTable<NodeType> NodeTypes => (DatastoreTable<NodeType>)GetTable(typeof(NodeType));
        public DatastoreTable<NodeTypeEvent> NodeTypeEvents => (DatastoreTable<NodeTypeEvent>)GetTable(typeof(NodeTypeEvent));
        public DatastoreTable<NodeTypeMethod> NodeTypeMethods => (DatastoreTable<NodeTypeMethod>)GetTable(typeof(NodeTypeMethod));
        public DatastoreTable<NodeTypeParamDesc> NodeTypeParamDescs => (DatastoreTable<NodeTypeParamDesc>)GetTable(typeof(NodeTypeParamDesc));
        public DatastoreTable<Note> Notes => (DatastoreTable<Note>)GetTable(typeof(Note));
        public DatastoreTable<NoteSubject> NoteSubjects => (DatastoreTable<NoteSubject>)GetTable(typeof(NoteSubject));
        public DatastoreTable<Operator> Operators => (DatastoreTable<Operator>)GetTable(typeof(Operator));
        public DatastoreTable<OperatorGroup> OperatorGroups => (DatastoreTable<OperatorGroup>)GetTable(typeof(OperatorGroup));
        public DatastoreTable<OperatorGroupAreaOfResponsibility> OperatorGroupAreaOfResponsibilitys => (DatastoreTable<OperatorGroupAreaOfResponsibility>)GetTable(typeof(OperatorGroupAreaOfResponsibility));
        public DatastoreTable<OperatorGroupGraphic> OperatorGroupGraphics => (DatastoreTable<OperatorGroupGraphic>)GetTable(typeof(OperatorGroupGraphic));
        public DatastoreTable<OperatorGroupMember> OperatorGroupMembers => (DatastoreTable<OperatorGroupMember>)GetTable(typeof(OperatorGroupMember));
        public DatastoreTable<OperatorGroupMethod> OperatorGroupMethods => (DatastoreTable<OperatorGroupMethod>)GetTable(typeof(OperatorGroupMethod));
        public DatastoreTable<OperatorGroupSegmentationProfile> OperatorGroupSegmentationProfiles => (DatastoreTable<OperatorGroupSegmentationProfile>)GetTable(typeof(OperatorGroupSegmentationProfile));
        public DatabaseTable<OperatorLog> OperatorLogs => (DatabaseTable<OperatorLog>)GetTable(typeof(OperatorLog));
        public DatastoreTable<OperatorNote> OperatorNotes => (DatastoreTable<OperatorNote>)GetTable(typeof(OperatorNote));
        public DatastoreTable<PresenceZone> PresenceZones => (DatastoreTable<PresenceZone>)GetTable(typeof(PresenceZone));
        public DatastoreTable<PresenceZoneLog> PresenceZoneLogs => (DatastoreTable<PresenceZoneLog>)GetTable(typeof(PresenceZoneLog));
        public DatastoreTable<PresenceZoneMember> PresenceZoneMembers => (DatastoreTable<PresenceZoneMember>)GetTable(typeof(PresenceZoneMember));
        public DatastoreTable<PresenceZoneUser> PresenceZoneUsers => (DatastoreTable<PresenceZoneUser>)GetTable(typeof(PresenceZoneUser));
        /// <summary>
        /// ProfileAccesses is the one property here whose name adds es rather than a single s to
        /// the type name.
        /// </summary>
        public DatastoreTable<ProfileAccess> ProfileAccesses => (DatastoreTable<ProfileAccess>)GetTable(typeof(ProfileAccess));
        public DatastoreTable<Report> Reports => (DatastoreTable<Report>)GetTable(typeof(Report));
        public DatastoreTable<SearchQuery> SearchQuerys => (DatastoreTable<SearchQuery>)GetTable(typeof(SearchQuery));
        public DatastoreTable<SegmentationProfile> SegmentationProfiles => (DatastoreTable<SegmentationProfile>)GetTable(typeof(SegmentationProfile));
        public DatastoreTable<SelectedSegmentationProfile> SelectedSegmentationProfiles => (DatastoreTable<SelectedSegmentationProfile>)GetTable(typeof(SelectedSegmentationProfile));
        public DatastoreTable<SpecialDay> SpecialDays => (DatastoreTable<SpecialDay>)GetTable(typeof(SpecialDay));
        public DatastoreTable<Subscriber> Subscribers => (DatastoreTable<Subscriber>)GetTable(typeof(Subscriber));
        /// <summary>
        /// Subscriber_DbSnapshot is reached through a DatabaseTable, while Subscriber_DbState and
        /// Subscriber_State use DatastoreTable. The underscore names are the same in the type and
        /// in the property.
        /// </summary>
        public DatabaseTable<Subscriber_DbSnapshot> Subscriber_DbSnapshots => (DatabaseTable<Subscriber_DbSnapshot>)GetTable(typeof(Subscriber_DbSnapshot));
        public DatastoreTable<Subscriber_DbState> Subscriber_DbStates => (DatastoreTable<Subscriber_DbState>)GetTable(typeof(Subscriber_DbState));
        public DatastoreTable<Subscriber_State> Subscriber_States => (DatastoreTable<Subscriber_State>)GetTable(typeof(Subscriber_State));
        public DatastoreTable<Symbol> Symbols => (DatastoreTable<Symbol>)GetTable(typeof(Symbol));
        public DatastoreTable<Tag> Tags => (DatastoreTable<Tag>)GetTable(typeof(Tag));
        public DatastoreTable<Term> Terms => (DatastoreTable<Term>)GetTable(typeof(Term));
        public DatastoreTable<TermExpression> TermExpressions => (DatastoreTable<TermExpression>)GetTable(typeof(TermExpression));
        public DatabaseTable<TermLog> TermLogs => (DatabaseTable<TermLog>)GetTable(typeof(TermLog));
        public DatastoreTable<TermTemplate> TermTemplates => (DatastoreTable<TermTemplate>)GetTable(typeof(TermTemplate));
        public DatastoreTable<TermTemplateConfig> TermTemplateConfigs => (DatastoreTable<TermTemplateConfig>)GetTable(typeof(TermTemplateConfig));
        public DatastoreTable<Term_State> Term_States => (DatastoreTable<Term_State>)GetTable(typeof(Term_State));
        public DatastoreTable<TimeTableSegment> TimeTableSegments => (DatastoreTable<TimeTableSegment>)GetTable(typeof(TimeTableSegment));
        public DatabaseTable<TransmissionLog> TransmissionLogs => (DatabaseTable<TransmissionLog>)GetTable(typeof(TransmissionLog));
        public DatastoreTable<User> Users => (DatastoreTable<User>)GetTable(typeof(User));
        public DatastoreTable<UserBitmap> UserBitmaps => (DatastoreTable<UserBitmap>)GetTable(typeof(UserBitmap));
        public DatastoreTable<UserData> UserDatas => (DatastoreTable<UserData>)GetTable(typeof(UserData));
        /// <summary>
        /// The list of tables ends here. Another entity type is reachable in typed form only after
        /// it gets a property of this same shape, whose declared table class matches what GetTable
        /// returns for it.
        /// </summary>
        public DatastoreTable<UserDataField> UserDataFields => (DatastoreTable<UserDataField>)GetTable(typeof(UserDataField));

        /// <summary>
        /// GetCurrentMethod returns this method's own MethodInfo. The twelve values follow it in
        /// exactly the order of the declared parameters. Adding, removing or reordering a parameter
        /// changes both the MethodInfo and the argument list, so the mapped procedure must change
        /// with them. SequenceID may be null and is passed on as null.
        /// </summary>
        public int SpAckAlarm(int iAlarmPK, int iAlarmTypePK, int iTermPK, int iNodePK, bool bAutoReset, bool bAutoClose, int iOperatorPK, string strOperatorName, string strSourceIP, Guid? SequenceID, bool overrideAlarmActions, bool overrideShadowFlags)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iAlarmPK, iAlarmTypePK, iTermPK, iNodePK, bAutoReset, bAutoClose, iOperatorPK, strOperatorName, strSourceIP, SequenceID, overrideAlarmActions, overrideShadowFlags);
        }

        /// <summary>
        /// logType is a plain int here, while SpTerminateClient takes an
        /// AreaOfResponsibilityLogType enum. Nothing on this side limits the range, so any int,
        /// negative ones included, reaches the procedure.
        /// </summary>
        public int SpAssignAreaOfResponsibility(int sourceOperatorPk, int sourceMachinePk, int targetSubscriberPk, int aorPk, int logType)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), sourceOperatorPk, sourceMachinePk, targetSubscriberPk, aorPk, logType);
        }

        /// <summary>
        /// The name, password and SID strings are forwarded exactly as the caller gave them. No
        /// trimming, hashing or null check happens in this method.
        /// </summary>
        public int SpAuthOperator(string operatorName, string operatorPassword, string operatorSID)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), operatorName, operatorPassword, operatorSID);
        }

        /// <summary>
        /// The nullable source keys let a caller leave out the operator, the machine or both.
        /// Boxing a null int? yields null, so the backend receives null rather than zero.
        /// targetMachinePK is required.
        /// </summary>
        public int SpBlockHostMachine(int? sourceOperatorPK, int? sourceMachinePK, int targetMachinePK)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), sourceOperatorPK, sourceMachinePK, targetMachinePK);
        }

        /// <summary>
        /// The int result is the single value the backend returns for the call. Its meaning, for
        /// example whether zero means yes or no, is defined by the procedure and not by this
        /// wrapper.
        /// </summary>
        public int SpCanExitAreaOfResponsibility(int targetSubscriberPk, int aorPk)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), targetSubscriberPk, aorPk);
        }

        public int SpChangeLoginGroup(Guid ownerId, int? operatorGroupPK)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId, operatorGroupPK);
        }

        /// <summary>
        /// With no arguments, only the MethodInfo is passed. The call therefore depends solely on
        /// this method's name and its int return type.
        /// </summary>
        public int SpCheckDatabaseReady()
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        public int SpCleanDeletes(int iMaxCount)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iMaxCount);
        }

        public int SpCleanSubscribers()
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        public int SpCleanTerms(int iUndefEventPK)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iUndefEventPK);
        }

        public int SpClearAutoActionParams(int iAutoActionPK)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iAutoActionPK);
        }

        /// <summary>
        /// Apart from bAutoReset and bAutoClose, the parameter list matches SpAckAlarm and
        /// SpResetAlarm in order. A value moved between these wrappers has to land in the same
        /// position in each.
        /// </summary>
        public int SpCloseAlarm(int iAlarmPK, int iAlarmTypePK, int iTermPK, int iNodePK, int iOperatorPK, string strOperatorName, string strSourceIP, Guid? SequenceID, bool overrideAlarmActions, bool overrideShadowFlags)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iAlarmPK, iAlarmTypePK, iTermPK, iNodePK, iOperatorPK, strOperatorName, strSourceIP, SequenceID, overrideAlarmActions, overrideShadowFlags);
        }

        /// <summary>
        /// Rows come back as SpCreateClientSessionResult objects through
        /// ExecuteMethodCallEnumerable. kickOthers and operatorGroupPK are nullable, so a caller
        /// can leave them unset by passing null. Both password strings are forwarded unchanged.
        /// </summary>
        public IEnumerable<SpCreateClientSessionResult> SpCreateClientSession(Guid ownerId, string operatorName, string operatorPassword, string operatorSID, bool? kickOthers, int? operatorGroupPK, string clientPassword)
        {
            return ExecuteMethodCallEnumerable<SpCreateClientSessionResult>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId, operatorName, operatorPassword, operatorSID, kickOthers, operatorGroupPK, clientPassword);
        }

        /// <summary>
        /// alarmFlags is passed as the AlarmFlags enum value itself, not cast to int. Any
        /// conversion to the procedure's parameter type happens beyond this call.
        /// </summary>
        public int SpCreateShadowAlarm(int alarmPK, int alarmTypePK, AlarmFlags alarmFlags)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), alarmPK, alarmTypePK, alarmFlags);
        }

        public IEnumerable<SpCreateSubscriberResult> SpCreateSubscriber(Guid ownerId)
        {
            return ExecuteMethodCallEnumerable<SpCreateSubscriberResult>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId);
        }

        public int SpDeAckAlarm(int alarmPk, int operatorPK, string operatorName, string sourceIP, bool overrideActions)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), alarmPk, operatorPK, operatorName, sourceIP, overrideActions);
        }

        public int SpDefineNodes(string strNodePath, int iUndefEventPK, bool bRecursive, bool bSetDefault)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), strNodePath, iUndefEventPK, bRecursive, bSetDefault);
        }

        /// <summary>
        /// minDate may be null. A null DateTime? is passed on as null, not as DateTime.MinValue, so
        /// the procedure can tell that no limit was given.
        /// </summary>
        public int SpDeleteClosedAlarms(DateTime? minDate)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), minDate);
        }

        /// <summary>
        /// The log table is named by a string. A misspelt name still compiles, and the mistake
        /// shows up only when the procedure runs.
        /// </summary>
        public int SpDeleteLogs(string strLogTable, DateTime dtDueDate)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), strLogTable, dtDueDate);
        }

        public int SpDeleteMethodCall(int methodCallPK)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), methodCallPK);
        }

        public int SpDeleteSubscriber(int subscriberPK)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), subscriberPK);
        }

        /// <summary>
        /// The zone, user and card are each sent as both a key and a name. The procedure receives
        /// the names exactly as the caller supplies them, so they are not looked up again here.
        /// dtDate may be null.
        /// </summary>
        public int SpEnterPresenceZone(int iZonePK, string strZoneName, int iUserPK, string strUserName, int iCardPK, string strCardName, DateTime? dtDate)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iZonePK, strZoneName, iUserPK, strUserName, iCardPK, strCardName, dtDate);
        }

        /// <summary>
        /// Unlike in SpAckAlarm, SpCloseAlarm and SpResetAlarm, SequenceID here is a non-nullable
        /// Guid, so a value is always sent. The trigger codes are plain ints, so an enum such as
        /// AbstractTrigger.AlarmProcedureTriggerCode must be cast to int before it can be passed.
        /// </summary>
        public int SpExecAlarmActions(int iAlarmPK, int iAlarmTypePK, int iTermPK, int iTriggerNodePK, int iTriggerCode1, int iTriggerCode2, bool bTestMode, string strSourceIP, Guid SequenceID, int? iSubscriberPK)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iAlarmPK, iAlarmTypePK, iTermPK, iTriggerNodePK, iTriggerCode1, iTriggerCode2, bTestMode, strSourceIP, SequenceID, iSubscriberPK);
        }

        /// <summary>
        /// iExitType is an untyped int. The operator fields are nullable, so an exit with no
        /// operator sends null for both iOperatorPK and strOperatorName.
        /// </summary>
        public int SpExitPresenceZone(int iZonePK, string strZoneName, int iUserPK, string strUserName, int iCardPK, string strCardName, int iExitType, int? iOperatorPK, string strOperatorName, DateTime? dtDate)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iZonePK, strZoneName, iUserPK, strUserName, iCardPK, strCardName, iExitType, iOperatorPK, strOperatorName, dtDate);
        }

        public int SpFailoverAreasOfResponsibility()
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        public int SpFixBrokenAlarms()
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// iDeviceTypePK may be null, and it is forwarded as null rather than zero.
        /// </summary>
        public IEnumerable<SpGetActiveDevicesResult> SpGetActiveDevices(int iServerPK, int? iDeviceTypePK)
        {
            return ExecuteMethodCallEnumerable<SpGetActiveDevicesResult>((MethodInfo)MethodBase.GetCurrentMethod(), iServerPK, iDeviceTypePK);
        }

        public IEnumerable<SpGetAllMethodCallParamsResult> SpGetAllMethodCallParams(int iDevicePK)
        {
            return ExecuteMethodCallEnumerable<SpGetAllMethodCallParamsResult>((MethodInfo)MethodBase.GetCurrentMethod(), iDevicePK);
        }

        public IEnumerable<SpGetArchiveNamesResult> SpGetArchiveNames()
        {
            return ExecuteMethodCallEnumerable<SpGetArchiveNamesResult>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        public int SpGetClientAuthMode()
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        public IEnumerable<SpGetFailoverPingsResult> SpGetFailoverPings(int? iDevicePK)
        {
            return ExecuteMethodCallEnumerable<SpGetFailoverPingsResult>((MethodInfo)MethodBase.GetCurrentMethod(), iDevicePK);
        }

        public IEnumerable<SpGetHostMachinesResult> SpGetHostMachines()
        {
            return ExecuteMethodCallEnumerable<SpGetHostMachinesResult>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        public int SpGetLastDeviceServer(int iDevicePK)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iDevicePK);
        }

        public IEnumerable<SpGetLogoutRestrictionsResult> SpGetLogoutRestrictions(Guid ownerId)
        {
            return ExecuteMethodCallEnumerable<SpGetLogoutRestrictionsResult>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId);
        }

        /// <summary>
        /// iLastVersion is a long, like fromVersion in SpGetTableVersions and the result of
        /// FnGetRowVersion. Narrowing any of them to int changes the MethodInfo and drops values
        /// above int.MaxValue.
        /// </summary>
        public IEnumerable<SpGetMethodCallResponsesResult> SpGetMethodCallResponses(int iSubscriberPK, long iLastVersion)
        {
            return ExecuteMethodCallEnumerable<SpGetMethodCallResponsesResult>((MethodInfo)MethodBase.GetCurrentMethod(), iSubscriberPK, iLastVersion);
        }

        public IEnumerable<SpGetMethodCallsResult> SpGetMethodCalls(int iDevicePK)
        {
            return ExecuteMethodCallEnumerable<SpGetMethodCallsResult>((MethodInfo)MethodBase.GetCurrentMethod(), iDevicePK);
        }

        public IEnumerable<SpGetNextTableSeedResult> SpGetNextTableSeed(int iDatabaseServerPK, string strTableName)
        {
            return ExecuteMethodCallEnumerable<SpGetNextTableSeedResult>((MethodInfo)MethodBase.GetCurrentMethod(), iDatabaseServerPK, strTableName);
        }

        public IEnumerable<SpGetNodeDataResult> SpGetNodeData(int iNodePK, string strName)
        {
            return ExecuteMethodCallEnumerable<SpGetNodeDataResult>((MethodInfo)MethodBase.GetCurrentMethod(), iNodePK, strName);
        }

        public IEnumerable<SpGetNodeMethodsResult> SpGetNodeMethods(int iNodePK, bool includeAutoOnly)
        {
            return ExecuteMethodCallEnumerable<SpGetNodeMethodsResult>((MethodInfo)MethodBase.GetCurrentMethod(), iNodePK, includeAutoOnly);
        }

        public IEnumerable<SpGetServerFoldersResult> SpGetServerFolders(string strParent)
        {
            return ExecuteMethodCallEnumerable<SpGetServerFoldersResult>((MethodInfo)MethodBase.GetCurrentMethod(), strParent);
        }

        public IEnumerable<SpGetTableSequencesResult> SpGetTableSequences()
        {
            return ExecuteMethodCallEnumerable<SpGetTableSequencesResult>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        public IEnumerable<SpGetTableVersionsResult> SpGetTableVersions(long fromVersion)
        {
            return ExecuteMethodCallEnumerable<SpGetTableVersionsResult>((MethodInfo)MethodBase.GetCurrentMethod(), fromVersion);
        }

        public IEnumerable<SpGetValidOperatorGroupsResult> SpGetValidOperatorGroups(Guid ownerId, int operatorPK)
        {
            return ExecuteMethodCallEnumerable<SpGetValidOperatorGroupsResult>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId, operatorPK);
        }

        public int SpHideAreaOfResponsibility(int sourceOperatorPk, int sourceMachinePk, int targetSubscriberPk, int aorPk)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), sourceOperatorPk, sourceMachinePk, targetSubscriberPk, aorPk);
        }

        /// <summary>
        /// iDefaultValue is nullable here but a required int in SpSetNodeEventValue. A value
        /// carried from one call to the other needs a non-null value for the second call.
        /// </summary>
        public int SpHideNodeEvent(int iNodePK, int iEventPK, int? iDefaultValue)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iNodePK, iEventPK, iDefaultValue);
        }

        public int SpIncreaseInvalidAttemptsCounter(int iCardPK, int iMaxAttempts, int iBlockStatus)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iCardPK, iMaxAttempts, iBlockStatus);
        }

        public int SpInitSelectedSegmentationProfiles(int mainSubscriberId)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), mainSubscriberId);
        }

        /// <summary>
        /// reset is passed as given, and the rows come back as SpInitSubscriberResult objects.
        /// </summary>
        public IEnumerable<SpInitSubscriberResult> SpInitSubscriber(int subscriberPK, bool reset)
        {
            return ExecuteMethodCallEnumerable<SpInitSubscriberResult>((MethodInfo)MethodBase.GetCurrentMethod(), subscriberPK, reset);
        }

        public IEnumerable<SpJoinClientSessionResult> SpJoinClientSession(Guid ownerId)
        {
            return ExecuteMethodCallEnumerable<SpJoinClientSessionResult>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId);
        }

        public int SpLeaveClientSession(Guid ownerId)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId);
        }

        public int SpLockTerms(int? nodePK, int subscriberPK, DateTime? untilDate)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), nodePK, subscriberPK, untilDate);
        }

        public int SpLockTermsByGraphicTemplateNode(int? templateNodePK, int subscriberPK, DateTime? untilDate)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), templateNodePK, subscriberPK, untilDate);
        }

        /// <summary>
        /// dtAccessDate is a non-nullable DateTime, so a caller who never sets it sends
        /// default(DateTime) rather than null.
        /// </summary>
        public int SpLogAccess(int iNodePK, string strNodeName, string strNodeLabel, int iCardPK, string strCardName, int iUserPK, string strUserName, int iEventPK, string strEventName, string strMessage, DateTime dtAccessDate)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iNodePK, strNodeName, strNodeLabel, iCardPK, strCardName, iUserPK, strUserName, iEventPK, strEventName, strMessage, dtAccessDate);
        }

        /// <summary>
        /// operatorPK and alarmActionPK may be null. prevState and newState are free text. logType
        /// and logFlags go on as their enum values.
        /// </summary>
        public int SpLogAlarmDetail(int alarmPK, int? operatorPK, string operatorName, int? alarmActionPK, string actionName, string prevState, string newState, AlarmDetailLogType logType, AlarmDetailLogFlags logFlags)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), alarmPK, operatorPK, operatorName, alarmActionPK, actionName, prevState, newState, logType, logFlags);
        }

        public int SpLogAoR(int sourceOperatorPk, int sourceMachinePk, int targetSubscriberPk, int aorPk, int logType)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), sourceOperatorPk, sourceMachinePk, targetSubscriberPk, aorPk, logType);
        }

        /// <summary>
        /// iDirection and iMsgType are enum parameters despite their i prefix. Any int must be cast
        /// to CommunicationMsgDirectionEnum or CommunicationMsgTypeEnum first.
        /// </summary>
        public int SpLogCommunication(int iNodePK, string strNodeName, CommunicationMsgDirectionEnum iDirection, CommunicationMsgTypeEnum iMsgType, string strMsg, DateTime dtCommunicationDate)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iNodePK, strNodeName, iDirection, iMsgType, strMsg, dtCommunicationDate);
        }

        public int SpLoginAOROperator(Guid ownerId)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId);
        }

        /// <summary>
        /// This is the longest list here, at twenty-two values. If two values of the same type are
        /// swapped in the call, for example strNodeName and strNodeLabel, the code still compiles,
        /// so the order must be checked against the declared parameters by eye.
        /// </summary>
        public int SpLogMethodCall(int iMethodCallPK, int iResponseStatus, string strResponseData, int iMethodPK, string strMethodName, int iNodePK, string strNodeName, string strNodeLabel, string strSourceIP, DateTime dtActivationDate, int? iAlarmPK, int? iAlarmTypePK, string strAlarmTypeName, int? iUserPK, string strUserName, int? iOperatorPK, string strOperatorName, int? iCausePK, string strCauseName, string strCauseText, MethodCallLogType logType, string logName)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iMethodCallPK, iResponseStatus, strResponseData, iMethodPK, strMethodName, iNodePK, strNodeName, strNodeLabel, strSourceIP, dtActivationDate, iAlarmPK, iAlarmTypePK, strAlarmTypeName, iUserPK, strUserName, iOperatorPK, strOperatorName, iCausePK, strCauseName, strCauseText, logType, logName);
        }

        /// <summary>
        /// iDBAction is a plain int, and BatchID and ViewID may each be null. strObjectTable names
        /// a table as text, so a wrong name is found only by the procedure.
        /// </summary>
        public int SpLogOperator(string strObjectTable, int iObjectPK, string strObjectName, int iOperatorPK, string strOperatorName, int iDBAction, bool bIsMaster, string strMessage, Guid? BatchID, Guid? ViewID, string strClient)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), strObjectTable, iObjectPK, strObjectName, iOperatorPK, strOperatorName, iDBAction, bIsMaster, strMessage, BatchID, ViewID, strClient);
        }

        public IEnumerable<SpLogoutAOROperatorResult> SpLogoutAOROperator(Guid ownerId)
        {
            return ExecuteMethodCallEnumerable<SpLogoutAOROperatorResult>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId);
        }

        /// <summary>
        /// logType is an int here, while SpLogMethodCall takes a MethodCallLogType. Passing an enum
        /// value here needs a cast. All eighteen values follow the declared order, with
        /// iSourceNodePK required and the other keys nullable.
        /// </summary>
        public int SpMakeMethodCall(int iNodePK, int iMethodPK, int? iOperatorPK, string strSourceIP, int? iDelaySeconds, int? iDevicePK, int? iQueueID, Guid? SequenceID, int? iAlarmPK, int? iUserPK, int? iCausePK, string strCauseText, int? iSubscriberPK, string strCookie, int iSourceNodePK, int? iTermPK, int logType, string logName)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iNodePK, iMethodPK, iOperatorPK, strSourceIP, iDelaySeconds, iDevicePK, iQueueID, SequenceID, iAlarmPK, iUserPK, iCausePK, strCauseText, iSubscriberPK, strCookie, iSourceNodePK, iTermPK, logType, logName);
        }

        /// <summary>
        /// batchSize and timeOutSeconds are forwarded as given. Nothing in this method checks that
        /// they are positive or that dtMinDate is set.
        /// </summary>
        public int SpMoveLogs(DateTime? dtMinDate, int batchSize, int timeOutSeconds)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), dtMinDate, batchSize, timeOutSeconds);
        }

        /// <summary>
        /// The generic argument bool matches the declared return type. Changing one without the
        /// other makes the requested result type disagree with the method's own signature.
        /// </summary>
        public bool SpPingDevice(int iServerPK, int iDevicePK, bool bIsActive)
        {
            return ExecuteMethodCallScalar<bool>((MethodInfo)MethodBase.GetCurrentMethod(), iServerPK, iDevicePK, bIsActive);
        }

        /// <summary>
        /// ownerId is a string here, as in SpSwitchAOROperator, while the session wrappers take a
        /// Guid. A caller holding a Guid has to format it as text itself.
        /// </summary>
        public int SpPingSubscribers(string ownerId, SubscriberState state)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId, state);
        }

        public int SpResendMethodCallQueue(string strNodePath, bool bRecursive)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), strNodePath, bRecursive);
        }

        public int SpResetAlarm(int iAlarmPK, int iAlarmTypePK, int iTermPK, int iNodePK, bool bAutoClose, int iOperatorPK, string strOperatorName, string strSourceIP, Guid? SequenceID, bool overrideAlarmActions, bool overrideShadowFlags)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iAlarmPK, iAlarmTypePK, iTermPK, iNodePK, bAutoClose, iOperatorPK, strOperatorName, strSourceIP, SequenceID, overrideAlarmActions, overrideShadowFlags);
        }

        public int SpResetDatabaseReady()
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        public int SpResetInvalidAttemptsCounter(int iCardPK)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iCardPK);
        }

        public int SpResetNodes(string strNodePath, int iUndefEventPK)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), strNodePath, iUndefEventPK);
        }

        /// <summary>
        /// iNodePK and iQueueID may be null. bPriority is always sent, as either true or false.
        /// </summary>
        public int SpRespondMethodCall(int iMethodCallPK, int iResponseStatus, string strResponseData, int? iNodePK, int? iQueueID, bool bPriority)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iMethodCallPK, iResponseStatus, strResponseData, iNodePK, iQueueID, bPriority);
        }

        public int SpSaveClientRole(int iPK, Guid ClientID, int iOperatorPK, string strName, string strXmlData, int? iProfilePK)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iPK, ClientID, iOperatorPK, strName, strXmlData, iProfilePK);
        }

        /// <summary>
        /// iNextSeed, iRange and iCount are forwarded unchanged, with no arithmetic or range check.
        /// For example, an iNextSeed of int.MaxValue minus 5 with an iRange of 10 is passed as it
        /// is, and what happens to it is left to the procedure.
        /// </summary>
        public int SpSeedTable(int iDatabaseServerPK, string strTableName, int iNextSeed, int iRange, int iCount)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iDatabaseServerPK, strTableName, iNextSeed, iRange, iCount);
        }

        public int SpSetAlarmActionParam(int iAlarmActionPK, int iDescID, string strValue)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iAlarmActionPK, iDescID, strValue);
        }

        public int SpSetAutoActionParam(int iAutoActionPK, int iDescID, string strValue)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iAutoActionPK, iDescID, strValue);
        }

        public int SpSetClientConfig(Guid ConfigID, int iOperatorPK, string strXmlData)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), ConfigID, iOperatorPK, strXmlData);
        }

        /// <summary>
        /// arFileData is passed as the array reference, with no copy made in this method. iVersion
        /// may be null.
        /// </summary>
        public int SpSetDeviceTypeResource(int iDeviceTypePK, string strName, byte[] arFileData, string strChecksum, long? iVersion)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iDeviceTypePK, strName, arFileData, strChecksum, iVersion);
        }

        public int SpSetGraphicObjectActionParam(int iGraphicObjectActionPK, int iDescID, string strValue)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iGraphicObjectActionPK, iDescID, strValue);
        }

        /// <summary>
        /// The graphic view setters return bool, while the parameter setters around them return
        /// int, so callers test a different result type.
        /// </summary>
        public bool SpSetGraphicViewBinData(int iGraphicViewPK, byte[] arBinData)
        {
            return ExecuteMethodCallScalar<bool>((MethodInfo)MethodBase.GetCurrentMethod(), iGraphicViewPK, arBinData);
        }

        public bool SpSetGraphicViewXmlData(int iGraphicViewPK, string strXmlData)
        {
            return ExecuteMethodCallScalar<bool>((MethodInfo)MethodBase.GetCurrentMethod(), iGraphicViewPK, strXmlData);
        }

        public int SpSetMethodCallParam(int iMethodCallPK, int iDescID, string strValue)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iMethodCallPK, iDescID, strValue);
        }

        public int SpSetNodeData(int iNodePK, string strName, string strData)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iNodePK, strName, strData);
        }

        /// <summary>
        /// The optional parameters supply defaults only at the call site. All sixteen values,
        /// defaults included, are always passed, so an omitted iSubscriberPK arrives as null and an
        /// omitted sysReset arrives as false.
        /// </summary>
        public int SpSetNodeEventValue(int iNodePK, int iEventPK, int iValue, string strText, DateTime dtSourceDate, bool bBlocked, bool bTestMode, int? iModePriority, int iDefaultValue, string strCookie, int? iSubscriberPK = null, string sourceIp = null, int? sourceOperatorPK = null, int? sourceUserPK = null, string sourcePersonName = null, bool sysReset = false)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iNodePK, iEventPK, iValue, strText, dtSourceDate, bBlocked, bTestMode, iModePriority, iDefaultValue, strCookie, iSubscriberPK, sourceIp, sourceOperatorPK, sourceUserPK, sourcePersonName, sysReset);
        }

        public int SpSetNodeParam(int iNodePK, int iDescID, string strValue)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iNodePK, iDescID, strValue);
        }

        public int SpSetOperatorLanguage(Guid ownerId, string lang)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId, lang);
        }

        /// <summary>
        /// Both the old and the new password strings are forwarded unchanged, and pk is required
        /// alongside ownerId.
        /// </summary>
        public int SpSetOperatorPassword(Guid ownerId, int pk, string oldPassword, string newPassword)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId, pk, oldPassword, newPassword);
        }

        public int SpSetOperatorSSO(Guid ownerId, int pk, string newWindowsName, string newWindowsSID)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId, pk, newWindowsName, newWindowsSID);
        }

        public int SpSetProperty(string strName, string strValue)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), strName, strValue);
        }

        /// <summary>
        /// iNewSeed and iNewLength are plain ints, and nothing here checks them for sign or
        /// overlap.
        /// </summary>
        public int SpSetSequence(string strSequenceName, int iNewSeed, int iNewLength)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), strSequenceName, iNewSeed, iNewLength);
        }

        public int SpSetShadowAlarmFlags(int alarmPK, AlarmFlags alarmFlags)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), alarmPK, alarmFlags);
        }

        /// <summary>
        /// version and force may each be null. A null force is not turned into false here, so the
        /// procedure can tell an unset value from an explicit false.
        /// </summary>
        public bool SpSetSubscriberLock(int subscriberPK, long? version, bool? force)
        {
            return ExecuteMethodCallScalar<bool>((MethodInfo)MethodBase.GetCurrentMethod(), subscriberPK, version, force);
        }

        public int SpShowAreaOfResponsibility(int sourceOperatorPk, int sourceMachinePk, int targetSubscriberPk, int aorPk)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), sourceOperatorPk, sourceMachinePk, targetSubscriberPk, aorPk);
        }

        public int SpShowNodeEvent(int iNodePK, int iEventPK)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), iNodePK, iEventPK);
        }

        /// <summary>
        /// operatorPK and operatorGroupPK are both required, and the rows come back as
        /// SpSwitchAOROperatorResult objects.
        /// </summary>
        public IEnumerable<SpSwitchAOROperatorResult> SpSwitchAOROperator(string ownerId, int operatorPK, int operatorGroupPK)
        {
            return ExecuteMethodCallEnumerable<SpSwitchAOROperatorResult>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId, operatorPK, operatorGroupPK);
        }

        public IEnumerable<SpSwitchClientSessionResult> SpSwitchClientSession(Guid ownerId, string operatorName, string operatorPassword, string operatorSID, int operatorGroupPK)
        {
            return ExecuteMethodCallEnumerable<SpSwitchClientSessionResult>((MethodInfo)MethodBase.GetCurrentMethod(), ownerId, operatorName, operatorPassword, operatorSID, operatorGroupPK);
        }

        public int SpTakeOverAlarm(int alarmPk, int operatorPk, string operatorName, string sourceIP)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), alarmPk, operatorPk, operatorName, sourceIP);
        }

        /// <summary>
        /// logType is typed AreaOfResponsibilityLogType, while the other area-of-responsibility
        /// wrappers take an int. targetOwnerId is a required Guid, and both source keys may be
        /// null.
        /// </summary>
        public int SpTerminateClient(int? sourceOperatorPk, int? sourceMachinePk, Guid targetOwnerId, AreaOfResponsibilityLogType logType)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), sourceOperatorPk, sourceMachinePk, targetOwnerId, logType);
        }

        public int SpTimeOutPresenceZoneUsers()
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// dtLastTouch is required, while dtNow may be null.
        /// </summary>
        public int SpTouchDateObjects(DateTime dtLastTouch, DateTime? dtNow)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), dtLastTouch, dtNow);
        }

        public int SpTransferAreaOfResponsibility(int sourceSubscriberPk, int targetSubscriberPk, int aorPk)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), sourceSubscriberPk, targetSubscriberPk, aorPk);
        }

        public int SpTryExitAreaOfResponsibility(int sourceOperatorPk, int sourceMachinePk, int targetSubscriberPk, int aorPk, int logType)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), sourceOperatorPk, sourceMachinePk, targetSubscriberPk, aorPk, logType);
        }

        public int SpUnblockHostMachine(int? sourceOperatorPK, int? sourceMachinePK, int targetMachinePK)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), sourceOperatorPK, sourceMachinePK, targetMachinePK);
        }

        public int SpUndefineNodes(string strNodePath, int iUndefEventPK, int iModePrio)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), strNodePath, iUndefEventPK, iModePrio);
        }

        public int SpUpdateUserAccessGroupDates(DateTime? dtNow)
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod(), dtNow);
        }

        /// <summary>
        /// This wrapper sits outside the alphabetical run of Sp methods. Its position has no
        /// effect, because each wrapper reaches the backend through its own MethodInfo.
        /// </summary>
        public int SpCleanSessions()
        {
            return ExecuteMethodCallScalar<int>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The Fn wrappers use the same ExecuteMethodCallScalar path as the procedures. Only the
        /// generic argument differs, long here, and it has to equal the declared return type.
        /// </summary>
        public long FnGetDatabaseFlag()
        {
            return ExecuteMethodCallScalar<long>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        public byte[] FnGetGraphicViewBinData(int iGraphicViewPK)
        {
            return ExecuteMethodCallScalar<byte[]>((MethodInfo)MethodBase.GetCurrentMethod(), iGraphicViewPK);
        }

        public string FnGetGraphicViewXmlData(int iGraphicViewPK)
        {
            return ExecuteMethodCallScalar<string>((MethodInfo)MethodBase.GetCurrentMethod(), iGraphicViewPK);
        }

        public string FnGetNodeData(int iNodePK, string strName)
        {
            return ExecuteMethodCallScalar<string>((MethodInfo)MethodBase.GetCurrentMethod(), iNodePK, strName);
        }

        /// <summary>
        /// ids is a single string, so any list of keys must already be joined by the caller.
        /// Nothing here splits or checks it.
        /// </summary>
        public string FnGetNodeTreePathName(string ids)
        {
            return ExecuteMethodCallScalar<string>((MethodInfo)MethodBase.GetCurrentMethod(), ids);
        }

        public string FnGetProperty(string strName)
        {
            return ExecuteMethodCallScalar<string>((MethodInfo)MethodBase.GetCurrentMethod(), strName);
        }

        public long FnGetRowVersion()
        {
            return ExecuteMethodCallScalar<long>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        public double FnGetSqlServerVersion()
        {
            return ExecuteMethodCallScalar<double>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// DateTime.UtcNow is not read here. The result is whatever the mapped function returns.
        /// </summary>
        public DateTime FnGetUtcNow()
        {
            return ExecuteMethodCallScalar<DateTime>((MethodInfo)MethodBase.GetCurrentMethod());
        }

        public bool FnIsTableDynamic(string strTable)
        {
            return ExecuteMethodCallScalar<bool>((MethodInfo)MethodBase.GetCurrentMethod(), strTable);
        }

        /// <summary>
        /// The five values are all sent to the backend rather than compared in code, so every call
        /// goes through the backend even when the arguments are equal.
        /// </summary>
        public long FnMax5(long a, long b, long c, long d, long e)
        {
            return ExecuteMethodCallScalar<long>((MethodInfo)MethodBase.GetCurrentMethod(), a, b, c, d, e);
        }

        /// <summary>
        /// The bool result comes from the mapped function for iNodePK. Nothing in this method looks
        /// at cached Node rows.
        /// </summary>
        public bool FnNodeHasChildren(int iNodePK)
        {
            return ExecuteMethodCallScalar<bool>((MethodInfo)MethodBase.GetCurrentMethod(), iNodePK);
        }

    }
}
