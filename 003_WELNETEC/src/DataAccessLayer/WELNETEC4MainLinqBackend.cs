/*
 * Binds the shared LINQ to SQL backend base to the main database by passing typeof(WELNETEC4Main)
 * as its context type, and supplies the submit context the base uses when sending changes. The
 * constructor forwards the connection string, the map string, the connection mode and an optional
 * credential unchanged. CreateSubmitContext wraps whatever connection and mapping source the base
 * hands it. The two regions list private stored-procedure and scalar-function signatures:
 * procedures return either an int or a sequence of a typed result class, and functions return
 * single values.
 */
using NeoLinq.Backends;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions;
using Solrovia.Unison.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Security.AccessControl;
using System.Transactions;

#pragma warning disable IDE1006 // Naming Styles

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Backend for the main database, built on the shared LINQ to SQL base with WELNETEC4Main as the
    /// context type. The private methods below are signatures only: each throws
    /// NotSupportedException and is never meant to run in process.
    /// </summary>
    public class WELNETEC4MainLinqBackend : LinqToSqlBackend
    {
        /// <summary>
        /// Internal, so only code in this assembly can create the backend. credential defaults to
        /// null, so callers that rely on the connection string alone can leave it out.
        /// </summary>
        internal WELNETEC4MainLinqBackend(string strConnectionString, string strXmlMap, bool bDedicatedConnection, SqlCredential credential = null)
            : base(strConnectionString, strXmlMap, bDedicatedConnection, typeof(WELNETEC4Main), credential)
        {
        }

        /// <summary>
        /// The base class calls this to get the context that sends changes. It has to return
        /// WELNETEC4MainSubmitContext and not a plain DataContext, so that submits run through the
        /// context built for this database.
        /// </summary>
        protected override DataContext CreateSubmitContext(IDbConnection connection, MappingSource mapping)
        {
            // A new submit context is built on every call around the connection and mapping passed
            // in; the backend keeps no reference to it.
            return new WELNETEC4MainSubmitContext(connection, mapping);
        }

        #region Stored Procedures
        
        /// <summary>
        /// Starts with the same four keys as SpCloseAlarm and SpResetAlarm (alarm, alarm type,
        /// term, node). Of the three, only this one takes both bAutoReset and bAutoClose.
        /// SequenceID is nullable here, and the two override flags at the end also close the other
        /// two signatures.
        /// </summary>
        private int SpAckAlarm(int iAlarmPK, int iAlarmTypePK, int iTermPK, int iNodePK, bool bAutoReset, bool bAutoClose, int iOperatorPK, string strOperatorName, string strSourceIP, Guid? SequenceID, bool overrideAlarmActions, bool overrideShadowFlags)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same five-argument shape as SpLogAoR and SpTryExitAreaOfResponsibility, with logType as
        /// a plain int. SpTerminateClient, by contrast, takes AreaOfResponsibilityLogType.
        /// </summary>
        private int SpAssignAreaOfResponsibility(int sourceOperatorPk, int sourceMachinePk, int targetSubscriberPk, int aorPk, int logType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Takes the same credential triple of name, password and SID as SpCreateClientSession, but
        /// returns a single int rather than result rows.
        /// </summary>
        private int SpAuthOperator(string operatorName, string operatorPassword, string operatorSID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The source operator and machine are nullable, so either may be passed as absent, but the
        /// target machine is required. SpUnblockHostMachine has exactly the same shape.
        /// </summary>
        private int SpBlockHostMachine(int? sourceOperatorPK, int? sourceMachinePK, int targetMachinePK)
        {
            throw new NotSupportedException();
        }

        private int SpCanExitAreaOfResponsibility(int targetSubscriberPk, int aorPk)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// operatorGroupPK is nullable, so the group can be passed as absent while the owner Guid
        /// is always required.
        /// </summary>
        private int SpChangeLoginGroup(Guid ownerId, int? operatorGroupPK)
        {
            throw new NotSupportedException();
        }

        private int SpCheckDatabaseReady()
        {
            throw new NotSupportedException();
        }

        private int SpCleanDeletes(int iMaxCount)
        {
            throw new NotSupportedException();
        }

        private int SpCleanSubscribers()
        {
            throw new NotSupportedException();
        }

        private int SpCleanTerms(int iUndefEventPK)
        {
            throw new NotSupportedException();
        }

        private int SpClearAutoActionParams(int iAutoActionPK)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Unlike SpAckAlarm and SpResetAlarm, this signature has no auto-reset or auto-close flag.
        /// </summary>
        private int SpCloseAlarm(int iAlarmPK, int iAlarmTypePK, int iTermPK, int iNodePK, int iOperatorPK, string strOperatorName, string strSourceIP, Guid? SequenceID, bool overrideAlarmActions, bool overrideShadowFlags)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// kickOthers and operatorGroupPK are nullable, and the result is a sequence of
        /// SpCreateClientSessionResult rows. SpSwitchClientSession takes the same credentials but
        /// requires the group and has no kickOthers or clientPassword.
        /// </summary>
        private IEnumerable<SpCreateClientSessionResult> SpCreateClientSession(Guid ownerId, string operatorName, string operatorPassword, string operatorSID, bool? kickOthers, int? operatorGroupPK, string clientPassword)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The flags travel as the AlarmFlags enum type rather than a raw int, as in
        /// SpSetShadowAlarmFlags.
        /// </summary>
        private int SpCreateShadowAlarm(int alarmPK, int alarmTypePK, AlarmFlags alarmFlags)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpCreateSubscriberResult> SpCreateSubscriber(Guid ownerId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Has a single overrideActions flag and no shadow flag, unlike the two override flags of
        /// SpAckAlarm.
        /// </summary>
        private int SpDeAckAlarm(int alarmPk, int operatorPK, string operatorName, string sourceIP, bool overrideActions)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Addresses nodes by a path string plus iUndefEventPK, as SpResetNodes and SpUndefineNodes
        /// do. Only this one takes bRecursive and bSetDefault.
        /// </summary>
        private int SpDefineNodes(string strNodePath, int iUndefEventPK, bool bRecursive, bool bSetDefault)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// minDate is nullable here, while SpDeleteLogs requires its date and takes the table name
        /// as a string value.
        /// </summary>
        private int SpDeleteClosedAlarms(DateTime? minDate)
        {
            throw new NotSupportedException();
        }

        private int SpDeleteLogs(string strLogTable, DateTime dtDueDate)
        {
            throw new NotSupportedException();
        }

        private int SpDeleteMethodCall(int methodCallPK)
        {
            throw new NotSupportedException();
        }

        private int SpDeleteSubscriber(int subscriberPK)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Carries zone, user and card each as a key plus a name, with an optional date.
        /// SpExitPresenceZone keeps the same layout and adds iExitType and an optional operator.
        /// </summary>
        private int SpEnterPresenceZone(int iZonePK, string strZoneName, int iUserPK, string strUserName, int iCardPK, string strCardName, DateTime? dtDate)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// SequenceID is a required Guid here, whereas the alarm acknowledge, close and reset
        /// signatures take it as nullable. iSubscriberPK is the only optional argument.
        /// </summary>
        private int SpExecAlarmActions(int iAlarmPK, int iAlarmTypePK, int iTermPK, int iTriggerNodePK, int iTriggerCode1, int iTriggerCode2, bool bTestMode, string strSourceIP, Guid SequenceID, int? iSubscriberPK)
        {
            throw new NotSupportedException();
        }

        private int SpExitPresenceZone(int iZonePK, string strZoneName, int iUserPK, string strUserName, int iCardPK, string strCardName, int iExitType, int? iOperatorPK, string strOperatorName, DateTime? dtDate)
        {
            throw new NotSupportedException();
        }

        private int SpFailoverAreasOfResponsibility()
        {
            throw new NotSupportedException();
        }

        private int SpFixBrokenAlarms()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// iDeviceTypePK is nullable, so the device type can be left unset while the server key is
        /// required.
        /// </summary>
        private IEnumerable<SpGetActiveDevicesResult> SpGetActiveDevices(int iServerPK, int? iDeviceTypePK)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpGetAllMethodCallParamsResult> SpGetAllMethodCallParams(int iDevicePK)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpGetArchiveNamesResult> SpGetArchiveNames()
        {
            throw new NotSupportedException();
        }

        private int SpGetClientAuthMode()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The device key is nullable, so it can be passed as absent.
        /// </summary>
        private IEnumerable<SpGetFailoverPingsResult> SpGetFailoverPings(int? iDevicePK)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpGetHostMachinesResult> SpGetHostMachines()
        {
            throw new NotSupportedException();
        }

        private int SpGetLastDeviceServer(int iDevicePK)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpGetLogoutRestrictionsResult> SpGetLogoutRestrictions(Guid ownerId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// iLastVersion is a 64-bit long, the same width as fromVersion in SpGetTableVersions and
        /// the return of FnGetRowVersion.
        /// </summary>
        private IEnumerable<SpGetMethodCallResponsesResult> SpGetMethodCallResponses(int iSubscriberPK, long iLastVersion)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpGetMethodCallsResult> SpGetMethodCalls(int iDevicePK)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Keyed by database server and table name, as SpSeedTable is. SpSeedTable additionally
        /// takes the next seed, a range and a count.
        /// </summary>
        private IEnumerable<SpGetNextTableSeedResult> SpGetNextTableSeed(int iDatabaseServerPK, string strTableName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Shares the (iNodePK, strName) key with SpSetNodeData and FnGetNodeData. This one returns
        /// result rows, while the function returns one string.
        /// </summary>
        private IEnumerable<SpGetNodeDataResult> SpGetNodeData(int iNodePK, string strName)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpGetNodeMethodsResult> SpGetNodeMethods(int iNodePK, bool includeAutoOnly)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpGetServerFoldersResult> SpGetServerFolders(string strParent)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpGetTableSequencesResult> SpGetTableSequences()
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpGetTableVersionsResult> SpGetTableVersions(long fromVersion)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpGetValidOperatorGroupsResult> SpGetValidOperatorGroups(Guid ownerId, int operatorPK)
        {
            throw new NotSupportedException();
        }

        private int SpHideAreaOfResponsibility(int sourceOperatorPk, int sourceMachinePk, int targetSubscriberPk, int aorPk)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// iDefaultValue is nullable here. SpShowNodeEvent takes only the node and event keys, and
        /// SpSetNodeEventValue requires its default value.
        /// </summary>
        private int SpHideNodeEvent(int iNodePK, int iEventPK, int? iDefaultValue)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Keyed by card like SpResetInvalidAttemptsCounter, but also takes the attempt limit and a
        /// block status.
        /// </summary>
        private int SpIncreaseInvalidAttemptsCounter(int iCardPK, int iMaxAttempts, int iBlockStatus)
        {
            throw new NotSupportedException();
        }

        private int SpInitSelectedSegmentationProfiles(int mainSubscriberId)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpInitSubscriberResult> SpInitSubscriber(int subscriberPK, bool reset)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpJoinClientSessionResult> SpJoinClientSession(Guid ownerId)
        {
            throw new NotSupportedException();
        }

        private int SpLeaveClientSession(Guid ownerId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The node key and untilDate are nullable, while the subscriber is required.
        /// SpLockTermsByGraphicTemplateNode has the same shape with a template node key.
        /// </summary>
        private int SpLockTerms(int? nodePK, int subscriberPK, DateTime? untilDate)
        {
            throw new NotSupportedException();
        }

        private int SpLockTermsByGraphicTemplateNode(int? templateNodePK, int subscriberPK, DateTime? untilDate)
        {
            throw new NotSupportedException();
        }

        private int SpLogAccess(int iNodePK, string strNodeName, string strNodeLabel, int iCardPK, string strCardName, int iUserPK, string strUserName, int iEventPK, string strEventName, string strMessage, DateTime dtAccessDate)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// operatorPK and alarmActionPK are nullable. The log type and flags use the
        /// AlarmDetailLogType and AlarmDetailLogFlags enum types.
        /// </summary>
        private int SpLogAlarmDetail(int alarmPK, int? operatorPK, string operatorName, int? alarmActionPK, string actionName, string prevState, string newState, AlarmDetailLogType logType, AlarmDetailLogFlags logFlags)
        {
            throw new NotSupportedException();
        }

        private int SpLogAoR(int sourceOperatorPk, int sourceMachinePk, int targetSubscriberPk, int aorPk, int logType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Direction and message kind use the CommunicationMsgDirectionEnum and
        /// CommunicationMsgTypeEnum types rather than ints.
        /// </summary>
        private int SpLogCommunication(int iNodePK, string strNodeName, CommunicationMsgDirectionEnum iDirection, CommunicationMsgTypeEnum iMsgType, string strMsg, DateTime dtCommunicationDate)
        {
            throw new NotSupportedException();
        }

        private int SpLoginAOROperator(Guid ownerId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Takes 22 arguments. The method call, method and node are required, while the alarm,
        /// alarm type, user, operator and cause keys are nullable. logType is MethodCallLogType
        /// here, whereas SpMakeMethodCall takes its logType as an int.
        /// </summary>
        private int SpLogMethodCall(int iMethodCallPK, int iResponseStatus, string strResponseData, int iMethodPK, string strMethodName, int iNodePK, string strNodeName, string strNodeLabel, string strSourceIP, DateTime dtActivationDate, int? iAlarmPK, int? iAlarmTypePK, string strAlarmTypeName, int? iUserPK, string strUserName, int? iOperatorPK, string strOperatorName, int? iCausePK, string strCauseName, string strCauseText, MethodCallLogType logType, string logName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// BatchID and ViewID are optional Guids, and iDBAction is a plain int.
        /// </summary>
        private int SpLogOperator(string strObjectTable, int iObjectPK, string strObjectName, int iOperatorPK, string strOperatorName, int iDBAction, bool bIsMaster, string strMessage, Guid? BatchID, Guid? ViewID, string strClient)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpLogoutAOROperatorResult> SpLogoutAOROperator(Guid ownerId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Takes 18 arguments. Only iNodePK, iMethodPK, iSourceNodePK and logType are required
        /// value types, and every other key, delay and identifier is nullable or a string.
        /// </summary>
        private int SpMakeMethodCall(int iNodePK, int iMethodPK, int? iOperatorPK, string strSourceIP, int? iDelaySeconds, int? iDevicePK, int? iQueueID, Guid? SequenceID, int? iAlarmPK, int? iUserPK, int? iCausePK, string strCauseText, int? iSubscriberPK, string strCookie, int iSourceNodePK, int? iTermPK, int logType, string logName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Takes an optional lower date bound together with a batch size and a timeout in seconds.
        /// </summary>
        private int SpMoveLogs(DateTime? dtMinDate, int batchSize, int timeOutSeconds)
        {
            throw new NotSupportedException();
        }

        private int SpPingDevice(int iServerPK, int iDevicePK, bool bIsActive)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// ownerId is a string here, as in SpSwitchAOROperator, while most other owner parameters
        /// are Guid. The state uses the SubscriberState enum.
        /// </summary>
        private int SpPingSubscribers(string ownerId, SubscriberState state)
        {
            throw new NotSupportedException();
        }

        private int SpResendMethodCallQueue(string strNodePath, bool bRecursive)
        {
            throw new NotSupportedException();
        }

        private int SpResetAlarm(int iAlarmPK, int iAlarmTypePK, int iTermPK, int iNodePK, bool bAutoClose, int iOperatorPK, string strOperatorName, string strSourceIP, Guid? SequenceID, bool overrideAlarmActions, bool overrideShadowFlags)
        {
            throw new NotSupportedException();
        }

        private int SpResetDatabaseReady()
        {
            throw new NotSupportedException();
        }

        private int SpResetInvalidAttemptsCounter(int iCardPK)
        {
            throw new NotSupportedException();
        }

        private int SpResetNodes(string strNodePath, int iUndefEventPK)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The node key and queue ID are nullable, and bPriority is required.
        /// </summary>
        private int SpRespondMethodCall(int iMethodCallPK, int iResponseStatus, string strResponseData, int? iNodePK, int? iQueueID, bool bPriority)
        {
            throw new NotSupportedException();
        }

        private int SpSaveClientRole(int iPK, Guid ClientID, int iOperatorPK, string strName, string strXmlData, int? iProfilePK)
        {
            throw new NotSupportedException();
        }

        private int SpSeedTable(int iDatabaseServerPK, string strTableName, int iNextSeed, int iRange, int iCount)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Uses the (key, iDescID, strValue) shape shared by the auto-action,
        /// graphic-object-action, method-call and node parameter setters. It matches the DescID and
        /// Value members of ParamData.
        /// </summary>
        private int SpSetAlarmActionParam(int iAlarmActionPK, int iDescID, string strValue)
        {
            throw new NotSupportedException();
        }

        private int SpSetAutoActionParam(int iAutoActionPK, int iDescID, string strValue)
        {
            throw new NotSupportedException();
        }

        private int SpSetClientConfig(Guid ConfigID, int iOperatorPK, string strXmlData)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Takes the file content as a byte array with a checksum string, and an optional long
        /// version.
        /// </summary>
        private int SpSetDeviceTypeResource(int iDeviceTypePK, string strName, byte[] arFileData, string strChecksum, long? iVersion)
        {
            throw new NotSupportedException();
        }

        private int SpSetGraphicObjectActionParam(int iGraphicObjectActionPK, int iDescID, string strValue)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Binary and XML view content have separate setters, each matched by a function getter
        /// keyed by iGraphicViewPK.
        /// </summary>
        private int SpSetGraphicViewBinData(int iGraphicViewPK, byte[] arBinData)
        {
            throw new NotSupportedException();
        }

        private int SpSetGraphicViewXmlData(int iGraphicViewPK, string strXmlData)
        {
            throw new NotSupportedException();
        }

        private int SpSetMethodCallParam(int iMethodCallPK, int iDescID, string strValue)
        {
            throw new NotSupportedException();
        }

        private int SpSetNodeData(int iNodePK, string strName, string strData)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Takes 16 arguments. iModePriority is nullable while iDefaultValue is required, and the
        /// source operator and user keys are optional.
        /// </summary>
        private int SpSetNodeEventValue(int iNodePK, int iEventPK, int iValue, string strText, DateTime dtSourceDate, bool bBlocked, bool bTestMode, int? iModePriority, int iDefaultValue, string strCookie, int? iSubscriberPK, string sourceIp, int? sourceOperatorPK, int? sourceUserPK, string sourcePersonName, bool sysReset)
        {
            throw new NotSupportedException();
        }

        private int SpSetNodeParam(int iNodePK, int iDescID, string strValue)
        {
            throw new NotSupportedException();
        }

        private int SpSetOperatorLanguage(Guid ownerId, string lang)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Takes both the old and the new password, along with the owner Guid and the key.
        /// </summary>
        private int SpSetOperatorPassword(Guid ownerId, int pk, string oldPassword, string newPassword)
        {
            throw new NotSupportedException();
        }

        private int SpSetOperatorSSO(Guid ownerId, int pk, string newWindowsName, string newWindowsSID)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Keyed by strName, as FnGetProperty is.
        /// </summary>
        private int SpSetProperty(string strName, string strValue)
        {
            throw new NotSupportedException();
        }

        private int SpSetSequence(string strSequenceName, int iNewSeed, int iNewLength)
        {
            throw new NotSupportedException();
        }

        private int SpSetShadowAlarmFlags(int alarmPK, AlarmFlags alarmFlags)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Both version and force are nullable, so either may be passed as absent.
        /// </summary>
        private int SpSetSubscriberLock(int subscriberPK, long? version, bool? force)
        {
            throw new NotSupportedException();
        }

        private int SpShowAreaOfResponsibility(int sourceOperatorPk, int sourceMachinePk, int targetSubscriberPk, int aorPk)
        {
            throw new NotSupportedException();
        }

        private int SpShowNodeEvent(int iNodePK, int iEventPK)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpSwitchAOROperatorResult> SpSwitchAOROperator(string ownerId, int operatorPK, int operatorGroupPK)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<SpSwitchClientSessionResult> SpSwitchClientSession(Guid ownerId, string operatorName, string operatorPassword, string operatorSID, int operatorGroupPK)
        {
            throw new NotSupportedException();
        }

        private int SpTakeOverAlarm(int alarmPk, int operatorPk, string operatorName, string sourceIP)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The target is a Guid owner ID, the source keys are optional, and the log type uses
        /// AreaOfResponsibilityLogType.
        /// </summary>
        private int SpTerminateClient(int? sourceOperatorPk, int? sourceMachinePk, Guid targetOwnerId, AreaOfResponsibilityLogType logType)
        {
            throw new NotSupportedException();
        }

        private int SpTimeOutPresenceZoneUsers()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// dtLastTouch is required and dtNow is optional. SpUpdateUserAccessGroupDates also takes
        /// an optional dtNow.
        /// </summary>
        private int SpTouchDateObjects(DateTime dtLastTouch, DateTime? dtNow)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Moves between two subscribers without the source operator, source machine or log type
        /// used by the other area-of-responsibility signatures.
        /// </summary>
        private int SpTransferAreaOfResponsibility(int sourceSubscriberPk, int targetSubscriberPk, int aorPk)
        {
            throw new NotSupportedException();
        }

        private int SpTryExitAreaOfResponsibility(int sourceOperatorPk, int sourceMachinePk, int targetSubscriberPk, int aorPk, int logType)
        {
            throw new NotSupportedException();
        }

        private int SpUnblockHostMachine(int? sourceOperatorPK, int? sourceMachinePK, int targetMachinePK)
        {
            throw new NotSupportedException();
        }

        private int SpUndefineNodes(string strNodePath, int iUndefEventPK, int iModePrio)
        {
            throw new NotSupportedException();
        }

        private int SpUpdateUserAccessGroupDates(DateTime? dtNow)
        {
            throw new NotSupportedException();
        }

        private int SpCleanSessions()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Functions

        private long FnGetDatabaseFlag()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the view's binary content as a byte array, pairing with SpSetGraphicViewBinData.
        /// </summary>
        private byte[] FnGetGraphicViewBinData(int iGraphicViewPK)
        {
            throw new NotSupportedException();
        }

        private string FnGetGraphicViewXmlData(int iGraphicViewPK)
        {
            throw new NotSupportedException();
        }

        private string FnGetNodeData(int iNodePK, string strName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Takes its IDs as a single string rather than a list.
        /// </summary>
        private string FnGetNodeTreePathName(string ids)
        {
            throw new NotSupportedException();
        }

        private string FnGetProperty(string strName)
        {
            throw new NotSupportedException();
        }

        private long FnGetRowVersion()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a double, unlike the long and DateTime results of its neighbours.
        /// </summary>
        private double FnGetSqlServerVersion()
        {
            throw new NotSupportedException();
        }

        private DateTime FnGetUtcNow()
        {
            throw new NotSupportedException();
        }

        private bool FnIsTableDynamic(string strTable)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Takes exactly five long arguments and returns one long.
        /// </summary>
        private long FnMax5(long a, long b, long c, long d, long e)
        {
            throw new NotSupportedException();
        }

        private bool FnNodeHasChildren(int iNodePK)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
