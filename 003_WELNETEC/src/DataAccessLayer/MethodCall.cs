/*
 * Holds one stored method call: the call's own values, the keys of the rows it points to, and
 * property-page access to its parameter values. Each foreign key and its navigation reference are
 * passed together to the base helpers GetForeignKey, SetForeignKey, GetReference and SetReference.
 * The IPPageObject members go through the WELNETEC4Main context. Parameter descriptors come from
 * the called Method, stored values come from MethodCallParams rows that carry this call's Pk, and
 * writes go through the SpSetMethodCallParam procedure. Refresh merges a fresh copy of the row
 * into this instance field by field.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Under the data contract only members marked DataMember are serialized, so the navigation
    /// references travel only as their _fk keys and MethodCallParams is explicitly excluded.
    /// </summary>
    [DataContract]
    public class MethodCall : WelnetecEntity, IPPageObject, IMethodCall
    {
        /// <summary>
        /// This is the only string field given an initial value; the other strings start as null
        /// until they are set or loaded.
        /// </summary>
        private string _sourceIP = string.Empty;
        private DateTime _activationDate;
        private int? _alarm_fk;
        private int? _cause_fk;
        private string _causeText;
        private string _cookie;
        private long _createVersion;
        private int _device_fk;
        private bool _isDeleted;
        private bool _isRecall;
        private string _logName;
        private MethodCallLogType _logType;
        private int _method_fk;
        private int _node_fk;
        private int? _operator_fk;
        private int _pk;
        private int? _queueID;
        private string _responseData;
        private MethodResponseStatus _responseStatus;
        private Guid? _sequenceID;
        private int? _sourceNode_fk;
        private int? _subscriber_fk;
        private int? _term_fk;
        private bool _urgent;
        private int? _user_fk;
        private long _version;
        /// <summary>
        /// Each cached reference is paired with the _fk field of the same name, and both are handed
        /// to the base helpers in every accessor so the key and the loaded entity are handled
        /// together.
        /// </summary>
        private Alarm _alarmRef;
        private Cause _causeRef;
        private Device _deviceRef;
        private Method _methodRef;
        private Node _nodeRef;
        private Operator _operatorRef;
        private Node _sourceNodeRef;
        private Subscriber _subscriberRef;
        private Term _termRef;
        private User _userRef;

        /// <summary>
        /// Returns the database key for callers that only see the IPPageObject interface.
        /// </summary>
        public int GetPk()
        {
            return Pk;
        }

        /// <summary>
        /// The page URL comes from the called Method rather than from this call, and the result is
        /// empty whenever that Method reports no page.
        /// </summary>
        public string GetPPageURL(WELNETEC4Main pDB)
        {
            return this.Method.HasPPage ? this.Method.PPageURL : string.Empty;
        }

        /// <summary>
        /// If the Method reference has not been loaded, it is fetched from the context by Method_fk
        /// and assigned, which goes through SetReference. The descriptors are then looked up for
        /// that Method and cast to the interface type, so all calls of one method share the same
        /// descriptor list.
        /// </summary>
        public IEnumerable<IParamDescObject> GetParamDescs(WELNETEC4Main pDB)
        {
            if(this.Method == null) { this.Method = pDB.Methods.FindEntityById(Method_fk, false); }
            return Support.Tools.ConvertList<MethodParamDesc, IParamDescObject>(
                pDB.MethodParamDescs.GetMethodParamDescs(this.Method));
        }

        /// <summary>
        /// Unlike Method, which builds page data from descriptors alone, this passes the call
        /// itself to PPageData.Create.
        /// </summary>
        public PPageData<T> GetPropertyPageData<T>(WELNETEC4Main pDB) where T : struct
        {
            return PPageData<T>.Create(pDB, this);
        }

        /// <summary>
        /// The write is keyed by this.Pk and the descriptor id and goes to the database procedure,
        /// not to the MethodCallParams collection held on this instance.
        /// </summary>
        public void SetParam(WELNETEC4Main pDB, int iDescID, string strValue)
        {
            pDB.SpSetMethodCallParam(this.Pk, iDescID, strValue);
        }

        /// <summary>
        /// Queries the context's MethodCallParams table for rows with this call's Pk and is true
        /// when at least one exists.
        /// </summary>
        public bool HasPPageData(WELNETEC4Main pDB)
        {
            return pDB.MethodCallParams.Where(p => p.MethodCall_fk == this.Pk).Any();
        }

        /// <summary>
        /// Each row is projected to its descriptor's DescID, not its own key, together with the
        /// stored text value. ToList runs the query once, so enumerating the result again does not
        /// hit the database.
        /// </summary>
        public IEnumerable<ParamData> GetParams(WELNETEC4Main pDB)
        {
            return pDB.MethodCallParams.Where(p => p.MethodCall_fk == this.Pk)
                .Select(p => new ParamData { DescID = p.MethodParamDesc.DescID, Value = p.Value }).ToList();
        }

        /// <summary>
        /// Reads none of this call's own fields; the node, method and name all come from the
        /// arguments. It picks the first AutoAction that matches all three and is not deleted, then
        /// returns that action's RequireConfirmation. When no action matches, the result is false.
        /// If several match, FirstOrDefault with no ordering decides which one is used.
        /// </summary>
        public bool IsCommandConfirmed(WELNETEC4Main pDB, int node_fk, int method_fk, string name)
        {
            AutoAction pAction = pDB.AutoActions.Where(
                x => x.Node_fk == node_fk &&
                    x.Method_fk == method_fk &&
                    x.Name == name &&
                    !x.IsDeleted).FirstOrDefault();

            return pAction != null && pAction.RequireConfirmation;
        }

        /// <summary>
        /// A new link object is built on every read.
        /// </summary>
        public PPageReportLink ReportLink
        {
            get { return new PPageReportLink(this); }
        }

        #region NeoEntity Implementation

        public static readonly DateTime RecallDateLimit = new DateTime(1900, 1, 3);

        /// <summary>
        /// Reading Name resolves the Method reference through GetReference.
        /// </summary>
        public string Name
        {
            get { return this.Method.Name; }
        }

        /// <summary>
        /// The getter reads the field directly, while the setter goes through Pk so the change
        /// passes through SetProperty.
        /// </summary>
        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// For each field, the fresh value is copied in only when NeoCompare.Compare returns true
        /// for this instance's value and the original snapshot's value. With bAutoSyncOnly set,
        /// only CreateVersion, Pk and Version are considered. For example, a refresh with
        /// bAutoSyncOnly true leaves CauseText alone even if it differs in the fresh copy.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            MethodCall pOriginalEntity = (MethodCall)originalEntity;
            MethodCall pFreshEntity = (MethodCall)freshEntity;

            if (!bAutoSyncOnly && NeoCompare.Compare(this.ActivationDate, pOriginalEntity.ActivationDate)) { this.ActivationDate = pFreshEntity.ActivationDate; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Alarm_fk, pOriginalEntity.Alarm_fk)) { this.Alarm_fk = pFreshEntity.Alarm_fk; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Cause_fk, pOriginalEntity.Cause_fk)) { this.Cause_fk = pFreshEntity.Cause_fk; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.CauseText, pOriginalEntity.CauseText)) { this.CauseText = pFreshEntity.CauseText; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Cookie, pOriginalEntity.Cookie)) { this.Cookie = pFreshEntity.Cookie; }
            // CreateVersion, Pk and Version have no bAutoSyncOnly guard, so they are considered on
            // every refresh.
            if (NeoCompare.Compare(this.CreateVersion, pOriginalEntity.CreateVersion)) { this.CreateVersion = pFreshEntity.CreateVersion; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Device_fk, pOriginalEntity.Device_fk)) { this.Device_fk = pFreshEntity.Device_fk; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, pOriginalEntity.IsDeleted)) { this.IsDeleted = pFreshEntity.IsDeleted; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsRecall, pOriginalEntity.IsRecall)) { this.IsRecall = pFreshEntity.IsRecall; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.LogName, pOriginalEntity.LogName)) { this.LogName = pFreshEntity.LogName; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.LogType, pOriginalEntity.LogType)) { this.LogType = pFreshEntity.LogType; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Method_fk, pOriginalEntity.Method_fk)) { this.Method_fk = pFreshEntity.Method_fk; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Node_fk, pOriginalEntity.Node_fk)) { this.Node_fk = pFreshEntity.Node_fk; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Operator_fk, pOriginalEntity.Operator_fk)) { this.Operator_fk = pFreshEntity.Operator_fk; }
            if (NeoCompare.Compare(this.Pk, pOriginalEntity.Pk)) { this.Pk = pFreshEntity.Pk; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.QueueID, pOriginalEntity.QueueID)) { this.QueueID = pFreshEntity.QueueID; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.ResponseData, pOriginalEntity.ResponseData)) { this.ResponseData = pFreshEntity.ResponseData; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.ResponseStatus, pOriginalEntity.ResponseStatus)) { this.ResponseStatus = pFreshEntity.ResponseStatus; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.SequenceID, pOriginalEntity.SequenceID)) { this.SequenceID = pFreshEntity.SequenceID; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.SourceIP, pOriginalEntity.SourceIP)) { this.SourceIP = pFreshEntity.SourceIP; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.SourceNode_fk, pOriginalEntity.SourceNode_fk)) { this.SourceNode_fk = pFreshEntity.SourceNode_fk; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Subscriber_fk, pOriginalEntity.Subscriber_fk)) { this.Subscriber_fk = pFreshEntity.Subscriber_fk; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Term_fk, pOriginalEntity.Term_fk)) { this.Term_fk = pFreshEntity.Term_fk; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Urgent, pOriginalEntity.Urgent)) { this.Urgent = pFreshEntity.Urgent; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.User_fk, pOriginalEntity.User_fk)) { this.User_fk = pFreshEntity.User_fk; }
            if (NeoCompare.Compare(this.Version, pOriginalEntity.Version)) { this.Version = pFreshEntity.Version; }
        }
        #endregion

        /// <summary>
        /// Scalar properties write through SetProperty with their own name as a string literal, so
        /// renaming a property needs the literal changed to match.
        /// </summary>
        [DataMember]
        public DateTime ActivationDate
        {
            get { return _activationDate; }
            set { SetProperty(ref _activationDate, value, "ActivationDate"); }
        }

        [DataMember]
        public int? Alarm_fk
        {
            // The getter passes both the stored key and the cached Alarm, and the setter passes
            // the reference by ref, so the base class can keep the two consistent.
            get { return GetForeignKey<Alarm>(ref _alarm_fk, _alarmRef); }
            set { SetForeignKey<Alarm>(ref _alarm_fk, value, ref _alarmRef, "Alarm_fk"); }
        }

        [DataMember]
        public int? Cause_fk
        {
            get { return GetForeignKey<Cause>(ref _cause_fk, _causeRef); }
            set { SetForeignKey<Cause>(ref _cause_fk, value, ref _causeRef, "Cause_fk"); }
        }

        [DataMember]
        public string CauseText
        {
            get { return _causeText; }
            set { SetProperty(ref _causeText, value, "CauseText"); }
        }

        [DataMember]
        public string Cookie
        {
            get { return _cookie; }
            set { SetProperty(ref _cookie, value, "Cookie"); }
        }

        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            // CreateVersion, IsDeleted, Pk and Version have private setters, so outside code
            // cannot change them; here only Refresh and EntityId do.
            private set { SetProperty(ref _createVersion, value, "CreateVersion"); }
        }

        /// <summary>
        /// Device_fk, Method_fk and Node_fk are non-nullable, so every call holds a value for them,
        /// while the other keys may be null.
        /// </summary>
        [DataMember]
        public int Device_fk
        {
            get { return GetForeignKey<Device>(ref _device_fk, _deviceRef); }
            set { SetForeignKey<Device>(ref _device_fk, value, ref _deviceRef, "Device_fk"); }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty(ref _isDeleted, value, "IsDeleted"); }
        }

        [DataMember]
        public bool IsRecall
        {
            get { return _isRecall; }
            set { SetProperty(ref _isRecall, value, "IsRecall"); }
        }

        [DataMember]
        public string LogName
        {
            get { return _logName; }
            set { SetProperty(ref _logName, value, "LogName"); }
        }

        [DataMember]
        public MethodCallLogType LogType
        {
            get { return _logType; }
            set { SetProperty(ref _logType, value, "LogType"); }
        }

        [DataMember]
        public int Method_fk
        {
            get { return GetForeignKey<Method>(ref _method_fk, _methodRef); }
            set { SetForeignKey<Method>(ref _method_fk, value, ref _methodRef, "Method_fk"); }
        }

        [DataMember]
        public int Node_fk
        {
            get { return GetForeignKey<Node>(ref _node_fk, _nodeRef); }
            set { SetForeignKey<Node>(ref _node_fk, value, ref _nodeRef, "Node_fk"); }
        }

        [DataMember]
        public int? Operator_fk
        {
            get { return GetForeignKey<Operator>(ref _operator_fk, _operatorRef); }
            set { SetForeignKey<Operator>(ref _operator_fk, value, ref _operatorRef, "Operator_fk"); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty(ref _pk, value, "Pk"); }
        }

        [DataMember]
        public int? QueueID
        {
            get { return _queueID; }
            set { SetProperty(ref _queueID, value, "QueueID"); }
        }

        [DataMember]
        public string ResponseData
        {
            get { return _responseData; }
            set { SetProperty(ref _responseData, value, "ResponseData"); }
        }

        [DataMember]
        public MethodResponseStatus ResponseStatus
        {
            get { return _responseStatus; }
            set { SetProperty(ref _responseStatus, value, "ResponseStatus"); }
        }

        [DataMember]
        public Guid? SequenceID
        {
            get { return _sequenceID; }
            set { SetProperty(ref _sequenceID, value, "SequenceID"); }
        }

        [DataMember]
        public string SourceIP
        {
            get { return _sourceIP; }
            set { SetProperty(ref _sourceIP, value, "SourceIP"); }
        }

        /// <summary>
        /// SourceNode_fk points at the same Node type as Node_fk but uses its own key and reference
        /// pair, so the two nodes resolve independently.
        /// </summary>
        [DataMember]
        public int? SourceNode_fk
        {
            get { return GetForeignKey<Node>(ref _sourceNode_fk, _sourceNodeRef); }
            set { SetForeignKey<Node>(ref _sourceNode_fk, value, ref _sourceNodeRef, "SourceNode_fk"); }
        }

        [DataMember]
        public int? Subscriber_fk
        {
            get { return GetForeignKey<Subscriber>(ref _subscriber_fk, _subscriberRef); }
            set { SetForeignKey<Subscriber>(ref _subscriber_fk, value, ref _subscriberRef, "Subscriber_fk"); }
        }

        [DataMember]
        public int? Term_fk
        {
            get { return GetForeignKey<Term>(ref _term_fk, _termRef); }
            set { SetForeignKey<Term>(ref _term_fk, value, ref _termRef, "Term_fk"); }
        }

        [DataMember]
        public bool Urgent
        {
            get { return _urgent; }
            set { SetProperty(ref _urgent, value, "Urgent"); }
        }

        [DataMember]
        public int? User_fk
        {
            get { return GetForeignKey<User>(ref _user_fk, _userRef); }
            set { SetForeignKey<User>(ref _user_fk, value, ref _userRef, "User_fk"); }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty(ref _version, value, "Version"); }
        }

        /// <summary>
        /// Reference accessors mirror the key accessors. GetReference receives the cached entity
        /// and the key, and SetReference updates both by ref.
        /// </summary>
        public Alarm Alarm
        {
            get { return GetReference<Alarm>(ref _alarmRef, _alarm_fk); }
            set { SetReference<Alarm>(ref _alarmRef, value, ref _alarm_fk, "Alarm"); }
        }

        public Cause Cause
        {
            get { return GetReference<Cause>(ref _causeRef, _cause_fk); }
            set { SetReference<Cause>(ref _causeRef, value, ref _cause_fk, "Cause"); }
        }

        public Device Device
        {
            get { return GetReference<Device>(ref _deviceRef, _device_fk); }
            set { SetReference<Device>(ref _deviceRef, value, ref _device_fk, "Device"); }
        }

        /// <summary>
        /// GetPPageURL, GetParamDescs and Name all read through this reference.
        /// </summary>
        public Method Method
        {
            get { return GetReference<Method>(ref _methodRef, _method_fk); }
            set { SetReference<Method>(ref _methodRef, value, ref _method_fk, "Method"); }
        }

        public Node Node
        {
            get { return GetReference<Node>(ref _nodeRef, _node_fk); }
            set { SetReference<Node>(ref _nodeRef, value, ref _node_fk, "Node"); }
        }

        public Operator Operator
        {
            get { return GetReference<Operator>(ref _operatorRef, _operator_fk); }
            set { SetReference<Operator>(ref _operatorRef, value, ref _operator_fk, "Operator"); }
        }

        public Node SourceNode
        {
            get { return GetReference<Node>(ref _sourceNodeRef, _sourceNode_fk); }
            set { SetReference<Node>(ref _sourceNodeRef, value, ref _sourceNode_fk, "SourceNode"); }
        }

        public Subscriber Subscriber
        {
            get { return GetReference<Subscriber>(ref _subscriberRef, _subscriber_fk); }
            set { SetReference<Subscriber>(ref _subscriberRef, value, ref _subscriber_fk, "Subscriber"); }
        }

        public Term Term
        {
            get { return GetReference<Term>(ref _termRef, _term_fk); }
            set { SetReference<Term>(ref _termRef, value, ref _term_fk, "Term"); }
        }

        public User User
        {
            get { return GetReference<User>(ref _userRef, _user_fk); }
            set { SetReference<User>(ref _userRef, value, ref _user_fk, "User"); }
        }

        /// <summary>
        /// Children are gathered by their MethodCall_fk. HasPPageData and GetParams do not use this
        /// collection; they query the context table instead.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<MethodCallParam> MethodCallParams
        {
            get { return GetCollection<MethodCallParam>(o => o.MethodCall_fk); }
        }
    }
}
