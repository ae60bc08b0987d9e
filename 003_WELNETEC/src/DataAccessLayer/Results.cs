/*
 * Defines plain data holders, one per region, each exposing private fields through [DataMember]
 * properties whose setters are private, so code outside a class can only read the values.
 * DataContractSerializer writes and reads these members under their property names and each
 * contract under its class name, so renaming either changes the serialized shape and breaks any
 * peer that expects the old name. String fields are mostly preset to string.Empty, but the
 * serializer creates objects without running constructors or field initializers, so a string
 * absent from incoming data still arrives as null. Warning 1591 is switched off around each class
 * because the public members carry no XML documentation.
 */
using System;
using System.Data.Linq;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    #region spGetAllMethodCallParams

#pragma warning disable 1591

    /// <summary>
    /// Read-only result row for spGetAllMethodCallParams. The properties have private setters only,
    /// so values reach the fields through the data contract serializer or the mapper writing the
    /// private fields directly.
    /// </summary>
    [DataContract]
    public class SpGetAllMethodCallParamsResult
    {
        /// <summary>
        /// As a plain int this starts at 0, so an instance that never received a value cannot be
        /// told apart from one holding 0; the nullable fields in later classes are the ones that
        /// can show a value as absent.
        /// </summary>
        private int _methodCallPK;
        private string _paramDefaultValue = string.Empty;
        private int _paramDescID;
        private string _paramValue = string.Empty;

        /// <summary>
        /// The empty body means the field initializers above are the only defaults that an instance
        /// built with new receives.
        /// </summary>
        public SpGetAllMethodCallParamsResult()
        {
        }

        /// <summary>
        /// DataMember on a property with a private setter lets the serializer read and write the
        /// value, while callers outside the class can only read it.
        /// </summary>
        [DataMember]
        public int MethodCallPK
        {
            get { return this._methodCallPK; }
            // The setter stores the value as is, with no check or change notification, so any rule
            // about allowed values has to be enforced by whatever fills the object.
            private set { this._methodCallPK = value; }
        }

        /// <summary>
        /// ParamDefaultValue and ParamValue are independent; nothing in this class falls back from
        /// one to the other when either is empty.
        /// </summary>
        [DataMember]
        public string ParamDefaultValue
        {
            get { return this._paramDefaultValue; }
            private set { this._paramDefaultValue = value; }
        }

        [DataMember]
        public int ParamDescID
        {
            get { return this._paramDescID; }
            private set { this._paramDescID = value; }
        }

        [DataMember]
        public string ParamValue
        {
            get { return this._paramValue; }
            private set { this._paramValue = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetArchiveNames

#pragma warning disable 1591

    /// <summary>
    /// Carries a single string; when built with new, DbName reads as empty rather than null until
    /// something sets it.
    /// </summary>
    [DataContract]
    public class SpGetArchiveNamesResult
    {
        private string _dbName = string.Empty;

        public SpGetArchiveNamesResult()
        {
        }

        [DataMember]
        public string DbName
        {
            get { return this._dbName; }
            private set { this._dbName = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetFailoverPings

#pragma warning disable 1591

    /// <summary>
    /// Most members here can be missing: DeviceName has no initializer and DevicePK, LastPing and
    /// PingSeconds are nullable, so readers must handle null, while ServerNodePK is a plain int and
    /// ServerNodeName is preset to empty.
    /// </summary>
    [DataContract]
    public class SpGetFailoverPingsResult
    {
        /// <summary>
        /// No initializer, unlike ServerNodeName, so DeviceName is null until set.
        /// </summary>
        private string _deviceName;

        private int? _devicePK;

        /// <summary>
        /// Nullable, so null means no value was given; no DateTimeKind is forced here, so any local
        /// or UTC handling is left to the reader.
        /// </summary>
        private DateTime? _lastPing;

        /// <summary>
        /// Stored alongside LastPing, but nothing here derives one from the other.
        /// </summary>
        private int? _pingSeconds;

        private string _serverNodeName = string.Empty;

        private int _serverNodePK;

        public SpGetFailoverPingsResult()
        {
        }

        [DataMember]
        public string DeviceName
        {
            get { return this._deviceName; }
            private set { this._deviceName = value; }
        }

        [DataMember]
        public int? DevicePK
        {
            get { return this._devicePK; }
            private set { this._devicePK = value; }
        }

        [DataMember]
        public DateTime? LastPing
        {
            get { return this._lastPing; }
            private set { this._lastPing = value; }
        }

        [DataMember]
        public int? PingSeconds
        {
            get { return this._pingSeconds; }
            private set { this._pingSeconds = value; }
        }

        [DataMember]
        public string ServerNodeName
        {
            get { return this._serverNodeName; }
            private set { this._serverNodeName = value; }
        }

        [DataMember]
        public int ServerNodePK
        {
            get { return this._serverNodePK; }
            private set { this._serverNodePK = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetHostMachines

#pragma warning disable 1591

    /// <summary>
    /// Holds one string, HostName, preset to empty for instances built with new.
    /// </summary>
    [DataContract]
    public class SpGetHostMachinesResult
    {
        private string _hostName = string.Empty;

        public SpGetHostMachinesResult()
        {
        }

        [DataMember]
        public string HostName
        {
            get { return this._hostName; }
            private set { this._hostName = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetLogoutRestrictions

#pragma warning disable 1591

    /// <summary>
    /// Same member names and types as SpLogoutAOROperatorResult (AreaName, AreaPK), but the two are
    /// separate types, so one cannot be passed where the other is expected.
    /// </summary>
    [DataContract]
    public class SpGetLogoutRestrictionsResult
    {
        private string _areaName = string.Empty;

        private int _areaPK;

        public SpGetLogoutRestrictionsResult()
        {
        }

        [DataMember]
        public string AreaName
        {
            get { return this._areaName; }
            private set { this._areaName = value; }
        }

        [DataMember]
        public int AreaPK
        {
            get { return this._areaPK; }
            private set { this._areaPK = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetMethodCallResponses

#pragma warning disable 1591

    /// <summary>
    /// Cookie and ResponseData have no initializers and stay null until set, unlike most strings in
    /// this file, so readers should check them before use.
    /// </summary>
    [DataContract]
    public class SpGetMethodCallResponsesResult
    {
        private string _cookie;

        private int _methodCallPK;

        private string _responseData;

        /// <summary>
        /// Mapped onto an enum from Solrovia.Unison.Abstractions, so the stored integer must match
        /// one of its members to read as a named status.
        /// </summary>
        private Solrovia.Unison.Abstractions.Enums.MethodResponseStatus _responseStatus;

        public SpGetMethodCallResponsesResult()
        {
        }

        [DataMember]
        public string Cookie
        {
            get { return this._cookie; }
            private set { this._cookie = value; }
        }

        [DataMember]
        public int MethodCallPK
        {
            get { return this._methodCallPK; }
            private set { this._methodCallPK = value; }
        }

        [DataMember]
        public string ResponseData
        {
            get { return this._responseData; }
            private set { this._responseData = value; }
        }

        /// <summary>
        /// A new instance holds the enum's zero value, whichever member that is, until a status is
        /// set.
        /// </summary>
        [DataMember]
        public Solrovia.Unison.Abstractions.Enums.MethodResponseStatus ResponseStatus
        {
            get { return this._responseStatus; }
            private set { this._responseStatus = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetNextTableSeed

#pragma warning disable 1591

    /// <summary>
    /// All three members are plain ints, so an instance that was never filled reports NextSeed 0,
    /// RangeLength 0 and ReseedCount 0 rather than signalling that no value came back.
    /// </summary>
    [DataContract]
    public class SpGetNextTableSeedResult
    {
        private int _nextSeed;

        private int _rangeLength;

        private int _reseedCount;

        public SpGetNextTableSeedResult()
        {
        }

        [DataMember]
        public int NextSeed
        {
            get { return this._nextSeed; }
            private set { this._nextSeed = value; }
        }

        [DataMember]
        public int RangeLength
        {
            get { return this._rangeLength; }
            private set { this._rangeLength = value; }
        }

        [DataMember]
        public int ReseedCount
        {
            get { return this._reseedCount; }
            private set { this._reseedCount = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetNodeData

#pragma warning disable 1591

    /// <summary>
    /// Node_fk keeps its underscore in both field and property, and that exact spelling is the
    /// serialized member name.
    /// </summary>
    [DataContract]
    public class SpGetNodeDataResult
    {
        private string _name = string.Empty;

        private int _node_fk;

        private string _value = string.Empty;

        public SpGetNodeDataResult()
        {
        }

        [DataMember]
        public string Name
        {
            get { return this._name; }
            private set { this._name = value; }
        }

        [DataMember]
        public int Node_fk
        {
            get { return this._node_fk; }
            private set { this._node_fk = value; }
        }

        [DataMember]
        public string Value
        {
            get { return this._value; }
            private set { this._value = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetNodeMethods

#pragma warning disable 1591

    /// <summary>
    /// Enabled is bool? while Hidden is a plain bool: Enabled can be true, false or null, whereas
    /// Hidden reads false whenever it was never set.
    /// </summary>
    [DataContract]
    public class SpGetNodeMethodsResult
    {
        /// <summary>
        /// Nullable, so an unset value reads as null instead of 0, unlike MethodPK and
        /// NodeTypeMethodPK.
        /// </summary>
        private int? _controlEventPK;

        private bool? _enabled;

        private bool _hidden;

        private int _methodPK;

        private int _nodeTypeMethodPK;

        public SpGetNodeMethodsResult()
        {
        }

        [DataMember]
        public int? ControlEventPK
        {
            get { return this._controlEventPK; }
            private set { this._controlEventPK = value; }
        }

        [DataMember]
        public bool? Enabled
        {
            get { return this._enabled; }
            private set { this._enabled = value; }
        }

        [DataMember]
        public bool Hidden
        {
            get { return this._hidden; }
            private set { this._hidden = value; }
        }

        [DataMember]
        public int MethodPK
        {
            get { return this._methodPK; }
            private set { this._methodPK = value; }
        }

        [DataMember]
        public int NodeTypeMethodPK
        {
            get { return this._nodeTypeMethodPK; }
            private set { this._nodeTypeMethodPK = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetServerFolders

#pragma warning disable 1591

    /// <summary>
    /// Path is held as text only; this type does no validation or normalisation of it.
    /// </summary>
    [DataContract]
    public class SpGetServerFoldersResult
    {
        private string _path = string.Empty;

        public SpGetServerFoldersResult()
        {
        }

        [DataMember]
        public string Path
        {
            get { return this._path; }
            private set { this._path = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetTableSequences

#pragma warning disable 1591

    /// <summary>
    /// PercentUsed is stored as given, not computed from SeqFrom, SeqUntil and SeqCurrent, so it
    /// can disagree with them; as an int it holds whole numbers only.
    /// </summary>
    [DataContract]
    public class SpGetTableSequencesResult
    {
        private int _percentUsed;

        private int _seqCurrent;

        private int _seqFrom;

        private string _seqName = string.Empty;

        private int _seqUntil;

        private string _tableName = string.Empty;

        public SpGetTableSequencesResult()
        {
        }

        [DataMember]
        public int PercentUsed
        {
            get { return this._percentUsed; }
            private set { this._percentUsed = value; }
        }

        [DataMember]
        public int SeqCurrent
        {
            get { return this._seqCurrent; }
            private set { this._seqCurrent = value; }
        }

        [DataMember]
        public int SeqFrom
        {
            get { return this._seqFrom; }
            private set { this._seqFrom = value; }
        }

        [DataMember]
        public string SeqName
        {
            get { return this._seqName; }
            private set { this._seqName = value; }
        }

        [DataMember]
        public int SeqUntil
        {
            get { return this._seqUntil; }
            private set { this._seqUntil = value; }
        }

        [DataMember]
        public string TableName
        {
            get { return this._tableName; }
            private set { this._tableName = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetValidOperatorGroups

#pragma warning disable 1591

    /// <summary>
    /// Same Name and Pk pair as SpSwitchAOROperatorResult, kept as a separate contract type.
    /// </summary>
    [DataContract]
    public class SpGetValidOperatorGroupsResult
    {
        private string _name = string.Empty;

        private int _pk;

        public SpGetValidOperatorGroupsResult()
        {
        }

        [DataMember]
        public string Name
        {
            get { return this._name; }
            private set { this._name = value; }
        }

        [DataMember]
        public int Pk
        {
            get { return this._pk; }
            private set { this._pk = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spInitSubscriber

#pragma warning disable 1591

    /// <summary>
    /// LastVersion is a long, so storing it in an int needs an explicit cast, which can lose values
    /// above int.MaxValue.
    /// </summary>
    [DataContract]
    public class SpInitSubscriberResult
    {
        private long _lastVersion;

        public SpInitSubscriberResult()
        {
        }

        [DataMember]
        public long LastVersion
        {
            get { return this._lastVersion; }
            private set { this._lastVersion = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spJoinClientSession

#pragma warning disable 1591

    /// <summary>
    /// Three members settable only from inside the class; SwitchAccount reads false unless set.
    /// </summary>
    [DataContract]
    public class SpJoinClientSessionResult
    {
        private string _password = string.Empty;

        private bool _switchAccount;

        private string _userName = string.Empty;

        public SpJoinClientSessionResult()
        {
        }

        [DataMember]
        public string Password
        {
            get { return this._password; }
            private set { this._password = value; }
        }

        [DataMember]
        public bool SwitchAccount
        {
            get { return this._switchAccount; }
            private set { this._switchAccount = value; }
        }

        [DataMember]
        public string UserName
        {
            get { return this._userName; }
            private set { this._userName = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spLogoutAOROperator

#pragma warning disable 1591

    /// <summary>
    /// Its contract name comes from this class name, so it serializes differently from
    /// SpGetLogoutRestrictionsResult despite having the same members.
    /// </summary>
    [DataContract]
    public class SpLogoutAOROperatorResult
    {
        private string _areaName = string.Empty;

        private int _areaPK;

        public SpLogoutAOROperatorResult()
        {
        }

        [DataMember]
        public string AreaName
        {
            get { return this._areaName; }
            private set { this._areaName = value; }
        }

        [DataMember]
        public int AreaPK
        {
            get { return this._areaPK; }
            private set { this._areaPK = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spSwitchAOROperator

#pragma warning disable 1591

    /// <summary>
    /// Name is preset to empty and Pk starts at 0 until set.
    /// </summary>
    [DataContract]
    public class SpSwitchAOROperatorResult
    {
        private string _name = string.Empty;

        private int _pk;

        public SpSwitchAOROperatorResult()
        {
        }

        [DataMember]
        public string Name
        {
            get { return this._name; }
            private set { this._name = value; }
        }

        [DataMember]
        public int Pk
        {
            get { return this._pk; }
            private set { this._pk = value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spSwitchClientSession

#pragma warning disable 1591

    /// <summary>
    /// Failed defaults to false, so a never-filled instance reads as not failed, with ResultPK 0
    /// and an empty ResultName.
    /// </summary>
    [DataContract]
    public class SpSwitchClientSessionResult
    {
        private bool _failed;

        private string _resultName = string.Empty;

        private int _resultPK;

        public SpSwitchClientSessionResult()
        {
        }

        [DataMember]
        public bool Failed
        {
            get { return this._failed; }
            private set { this._failed = value; }
        }

        [DataMember]
        public string ResultName
        {
            get { return this._resultName; }
            private set { this._resultName = value; }
        }

        [DataMember]
        public int ResultPK
        {
            get { return this._resultPK; }
            private set { this._resultPK = value; }
        }
    }

#pragma warning restore 1591

    #endregion
}
