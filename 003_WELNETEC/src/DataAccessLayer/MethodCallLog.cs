/*
 * Holds one method-call log record as a serializable entity. Integer keys for node, method, alarm,
 * alarm type, cause, operator, user and the call itself sit beside string fields for names, along
 * with response status and data, source IP and two timestamps. Every serialized property writes
 * through base.SetProperty, and Refresh merges a freshly loaded copy into this instance field by
 * field. Read-only members derive display values such as status text and local times, and resolve
 * Node and Method from their stored keys. The named-object and datastore members return fixed
 * values, because no deleted flag or create version is stored.
 */
using System;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using ViewIDTools = WELNETEC.ViewIDTools;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Under DataContract only DataMember members are serialized, so the Node and Method references
    /// and the calculated properties are left out.
    /// </summary>
    [DataContract]
    public class MethodCallLog : WelnetecEntity, INamedObject, Solrovia.Unison.Abstractions.Interfaces.IMethodCallLog
    {
        /// <summary>
        /// These hold the objects returned by the Node and Method getters and are passed by ref to
        /// GetReference.
        /// </summary>
        private Node _nodeRef;
        private Method _methodRef;
        private DateTime _activationDate;
        private int _alarmPK;
        private int _alarmTypePK;
        private int _causePK;
        private DateTime _logDate;
        /// <summary>
        /// _logName has no initializer, so LogName is null on a new instance, unlike the string
        /// fields in the region below.
        /// </summary>
        private string _logName;
        private MethodCallLogType _logType;
        private int _methodCallPK;
        private int _methodPK;
        private int _nodePK;
        private int _operatorPK;
        private int _pk;
        private MethodResponseStatus _responseStatus;
        private int _userPK;
        private long _version;
        
        #region VARIABLES
        /// <summary>
        /// These start as empty strings, so a new instance reads as empty text rather than null.
        /// </summary>
        private string _alarmTypeName = string.Empty;
        private string _causeName = string.Empty;
        private string _causeText = string.Empty;
        private string _methodName = string.Empty;
        private string _nodeLabel = string.Empty;
        private string _nodeName = string.Empty;
        private string _operatorName = string.Empty;
        private string _responseData = string.Empty;
        private string _sourceIP = string.Empty;
        private string _userName = string.Empty;
        #endregion
        
        #region INamedObject

        /// <summary>
        /// Reads return MethodName, and any assignment throws NotImplementedException, so code that
        /// renames named objects must not be given one of these.
        /// </summary>
        public string Name // For interface only
        {
            get { return MethodName; }
            set { throw new NotImplementedException(); } 
        }
        #endregion
        #region IDatastoreObject
        /// <summary>
        /// These are fixed: a log record is never reported as deleted and always reports create
        /// version 0, whatever was loaded.
        /// </summary>
        public bool IsDeleted { get { return false; } }
        public long CreateVersion { get { return 0; } }
        #endregion

        #region Calculated Properties
        
        //Filter Columns
        public string ResponseStatusName {
            get
            {
                // The text is looked up from the current ResponseStatus on each read, so it
                // follows any change to that property.
                return ViewIDTools.GetMethodResponseStatusText(this.ResponseStatus);
            }
        }

        public DateTime LogDateLocal {
            get
            {
                // The MinDateTime sentinel is returned without a local offset applied, so callers
                // can still compare the result against Tools.MinDateTime.
                if (this.LogDate == WELNETEC.Support.Tools.MinDateTime)
                {
                    return this.LogDate;
                }
                return this.LogDate.ToLocalTime();
            }
        }

        public DateTime ActivationDateLocal {
            get
            {
                // DateTime.ToLocalTime treats an Unspecified kind as UTC and returns a Local kind
                // unchanged.
                return this.ActivationDate.ToLocalTime();
            }
        }

       public Node Node {
				get {
					// Read-only here, and resolved from _nodePK. The key itself is set through
					// NodePK.
					return GetReference(ref _nodeRef, _nodePK);
				}
			} 

      public Method Method {
				get {
					// Read-only, resolved from _methodPK in the same way as Node.
					return GetReference(ref _methodRef, _methodPK);
				}
			} 

        #endregion
        
        #region NeoLinq.IContextEntity

        /// <summary>
        /// Reads take the raw _pk, but writes go through Pk, so the key passes through
        /// base.SetProperty like the other properties.
        /// </summary>
        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// Each field takes the fresh value only when NeoCompare.Compare on the current value and
        /// the original snapshot returns true. When bAutoSyncOnly is true, only Pk and Version are
        /// considered and every other field keeps its current value. The casts throw
        /// InvalidCastException if either entity is not a MethodCallLog.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            MethodCallLog original = (MethodCallLog)originalEntity;
            MethodCallLog fresh = (MethodCallLog)freshEntity;

            if (!bAutoSyncOnly && NeoCompare.Compare(this.ActivationDate, original.ActivationDate))
            {
                this.ActivationDate = fresh.ActivationDate;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.AlarmPK, original.AlarmPK))
            {
                this.AlarmPK = fresh.AlarmPK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.AlarmTypeName, original.AlarmTypeName))
            {
                this.AlarmTypeName = fresh.AlarmTypeName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.AlarmTypePK, original.AlarmTypePK))
            {
                this.AlarmTypePK = fresh.AlarmTypePK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.CauseName, original.CauseName))
            {
                this.CauseName = fresh.CauseName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.CausePK, original.CausePK))
            {
                this.CausePK = fresh.CausePK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.CauseText, original.CauseText))
            {
                this.CauseText = fresh.CauseText;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.LogDate, original.LogDate))
            {
                this.LogDate = fresh.LogDate;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.LogName, original.LogName))
            {
                this.LogName = fresh.LogName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.LogType, original.LogType))
            {
                this.LogType = fresh.LogType;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.MethodCallPK, original.MethodCallPK))
            {
                this.MethodCallPK = fresh.MethodCallPK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.MethodName, original.MethodName))
            {
                this.MethodName = fresh.MethodName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.MethodPK, original.MethodPK))
            {
                this.MethodPK = fresh.MethodPK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.NodeLabel, original.NodeLabel))
            {
                this.NodeLabel = fresh.NodeLabel;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.NodeName, original.NodeName))
            {
                this.NodeName = fresh.NodeName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.NodePK, original.NodePK))
            {
                this.NodePK = fresh.NodePK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.OperatorName, original.OperatorName))
            {
                this.OperatorName = fresh.OperatorName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.OperatorPK, original.OperatorPK))
            {
                this.OperatorPK = fresh.OperatorPK;
            }
            // Pk is checked whatever bAutoSyncOnly is.
            if (NeoCompare.Compare(this.Pk, original.Pk))
            {
                this.Pk = fresh.Pk;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.ResponseData, original.ResponseData))
            {
                this.ResponseData = fresh.ResponseData;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.ResponseStatus, original.ResponseStatus))
            {
                this.ResponseStatus = fresh.ResponseStatus;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.SourceIP, original.SourceIP))
            {
                this.SourceIP = fresh.SourceIP;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.UserName, original.UserName))
            {
                this.UserName = fresh.UserName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.UserPK, original.UserPK))
            {
                this.UserPK = fresh.UserPK;
            }
            // Version is also checked whatever bAutoSyncOnly is, like Pk.
            if (NeoCompare.Compare(this.Version, original.Version))
            {
                this.Version = fresh.Version;
            }
        }
        #endregion
        #region Serialized Properties
        /// <summary>
        /// Each setter hands its backing field by ref to base.SetProperty. Pk and Version have
        /// private setters, so in this class they change only through EntityId, Refresh or
        /// deserialization.
        /// </summary>
        [DataMember] public DateTime ActivationDate { get { return _activationDate; } set { base.SetProperty(ref _activationDate, value); } }
        [DataMember] public int AlarmPK { get { return _alarmPK; } set { base.SetProperty(ref _alarmPK, value); } }
        [DataMember] public string AlarmTypeName { get { return _alarmTypeName; } set { base.SetProperty(ref _alarmTypeName, value); } }
        [DataMember] public int AlarmTypePK { get { return _alarmTypePK; } set { base.SetProperty(ref _alarmTypePK, value); } }
        [DataMember] public string CauseName { get { return _causeName; } set { base.SetProperty(ref _causeName, value); } }
        [DataMember] public int CausePK { get { return _causePK; } set { base.SetProperty(ref _causePK, value); } }
        [DataMember] public string CauseText { get { return _causeText; } set { base.SetProperty(ref _causeText, value); } }
        [DataMember] public DateTime LogDate { get { return _logDate; } set { base.SetProperty(ref _logDate, value); } }
        [DataMember] public string LogName { get { return _logName; } set { base.SetProperty(ref _logName, value); } }
        [DataMember] public MethodCallLogType LogType { get { return _logType; } set { base.SetProperty(ref _logType, value); } }
        [DataMember] public int MethodCallPK { get { return _methodCallPK; } set { base.SetProperty(ref _methodCallPK, value); } }
        [DataMember] public string MethodName { get { return _methodName; } set { base.SetProperty(ref _methodName, value); } }
        [DataMember] public int MethodPK { get { return _methodPK; } set { base.SetProperty(ref _methodPK, value); } }
        [DataMember] public string NodeLabel { get { return _nodeLabel; } set { base.SetProperty(ref _nodeLabel, value); } }
        [DataMember] public string NodeName { get { return _nodeName; } set { base.SetProperty(ref _nodeName, value); } }
        [DataMember] public int NodePK { get { return _nodePK; } set { base.SetProperty(ref _nodePK, value); } }
        [DataMember] public string OperatorName { get { return _operatorName; } set { base.SetProperty(ref _operatorName, value); } }
        [DataMember] public int OperatorPK { get { return _operatorPK; } set { base.SetProperty(ref _operatorPK, value); } }
        [DataMember] public int Pk { get { return _pk; } private set { base.SetProperty(ref _pk, value); } }
        [DataMember] public string ResponseData { get { return _responseData; } set { base.SetProperty(ref _responseData, value); } }
        [DataMember] public MethodResponseStatus ResponseStatus { get { return _responseStatus; } set { base.SetProperty(ref _responseStatus, value); } }
        [DataMember] public string SourceIP { get { return _sourceIP; } set { base.SetProperty(ref _sourceIP, value); } }
        [DataMember] public string UserName { get { return _userName; } set { base.SetProperty(ref _userName, value); } }
        [DataMember] public int UserPK { get { return _userPK; } set { base.SetProperty(ref _userPK, value); } }
        [DataMember] public long Version { get { return _version; } private set { base.SetProperty(ref _version, value); } }
        #endregion
        #region Reference Properties

        #endregion
        #region Children

        #endregion
    }
}
