using System;
using System.Data.Linq;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    #region spGetAllMethodCallParams

#pragma warning disable 1591

    /// <summary>
    /// Read-only result row for spGetAllMethodCallParams. The properties have getters only, so
    /// values reach the fields through the data contract serializer or the mapper writing the
    /// private fields directly.
    /// </summary>
    [DataContract]
    public class SpGetAllMethodCallParamsResult
    {
        private int _methodCallPK;
        /// <summary>
        /// Non-nullable string fields start as empty rather than null, so a row that never sets
        /// them still reads as an empty string.
        /// </summary>
        private string _paramDefaultValue = string.Empty;
        private int _paramDescID;
        private string _paramValue = string.Empty;

        /// <summary>
        /// The public parameterless constructor lets the LINQ to SQL result mapping create the
        /// object before it fills the fields.
        /// </summary>
        public SpGetAllMethodCallParamsResult()
        {
        }

        /// <summary>
        /// DataMember on a get-only property still serializes the value, but it cannot be written
        /// back through this property.
        /// </summary>
        [DataMember]
        public int MethodCallPK
        {
            get { return this._methodCallPK; }
        }

        [DataMember]
        public string ParamDefaultValue
        {
            get { return this._paramDefaultValue; }
        }

        [DataMember]
        public int ParamDescID
        {
            get { return this._paramDescID; }
        }

        [DataMember]
        public string ParamValue
        {
            get { return this._paramValue; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetArchiveNames

#pragma warning disable 1591

    /// <summary>
    /// Result row for spGetArchiveNames, one database name per row.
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
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetFailoverPings

#pragma warning disable 1591

    /// <summary>
    /// Result row for spGetFailoverPings. The device columns are nullable, so a server node can
    /// come back with no device or no ping recorded.
    /// </summary>
    [DataContract]
    public class SpGetFailoverPingsResult
    {
        /// <summary>
        /// No default here, unlike ServerNodeName, so DeviceName is null when the row has no
        /// device.
        /// </summary>
        private string _deviceName;

        private int? _devicePK;

        /// <summary>
        /// Null when no ping has been recorded. Callers must check HasValue before comparing times.
        /// </summary>
        private DateTime? _lastPing;

        /// <summary>
        /// Nullable like LastPing, so arithmetic on it needs a null check first.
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
        }

        [DataMember]
        public int? DevicePK
        {
            get { return this._devicePK; }
        }

        [DataMember]
        public DateTime? LastPing
        {
            get { return this._lastPing; }
        }

        [DataMember]
        public int? PingSeconds
        {
            get { return this._pingSeconds; }
        }

        [DataMember]
        public string ServerNodeName
        {
            get { return this._serverNodeName; }
        }

        [DataMember]
        public int ServerNodePK
        {
            get { return this._serverNodePK; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetHostMachines

#pragma warning disable 1591

    /// <summary>
    /// Result row for spGetHostMachines, one host name per row.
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
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetLogoutRestrictions

#pragma warning disable 1591

    /// <summary>
    /// Result row for spGetLogoutRestrictions, pairing an area key with its display name.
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
        }

        [DataMember]
        public int AreaPK
        {
            get { return this._areaPK; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetMethodCallResponses

#pragma warning disable 1591

    /// <summary>
    /// Result row for spGetMethodCallResponses, holding one response for a method call.
    /// </summary>
    [DataContract]
    public class SpGetMethodCallResponsesResult
    {
        /// <summary>
        /// Cookie and ResponseData have no default, so both can be null when the procedure returns
        /// no value.
        /// </summary>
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
        }

        [DataMember]
        public int MethodCallPK
        {
            get { return this._methodCallPK; }
        }

        [DataMember]
        public string ResponseData
        {
            get { return this._responseData; }
        }

        [DataMember]
        public Solrovia.Unison.Abstractions.Enums.MethodResponseStatus ResponseStatus
        {
            get { return this._responseStatus; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetNextTableSeed

#pragma warning disable 1591

    /// <summary>
    /// Result row for spGetNextTableSeed, holding the next seed value, the range length and a
    /// reseed count.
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
        }

        [DataMember]
        public int RangeLength
        {
            get { return this._rangeLength; }
        }

        [DataMember]
        public int ReseedCount
        {
            get { return this._reseedCount; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetNodeData

#pragma warning disable 1591

    /// <summary>
    /// Result row for spGetNodeData, one name and value pair for the node given by Node_fk.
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
        }

        [DataMember]
        public int Node_fk
        {
            get { return this._node_fk; }
        }

        [DataMember]
        public string Value
        {
            get { return this._value; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetNodeMethods

#pragma warning disable 1591

    /// <summary>
    /// Result row for spGetNodeMethods. ControlEventPK and Enabled are nullable, and Hidden is not.
    /// </summary>
    [DataContract]
    public class SpGetNodeMethodsResult
    {
        private int? _controlEventPK;

        /// <summary>
        /// Nullable, so a missing value reads as null rather than false. Callers must decide how to
        /// treat null.
        /// </summary>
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
        }

        [DataMember]
        public bool? Enabled
        {
            get { return this._enabled; }
        }

        [DataMember]
        public bool Hidden
        {
            get { return this._hidden; }
        }

        [DataMember]
        public int MethodPK
        {
            get { return this._methodPK; }
        }

        [DataMember]
        public int NodeTypeMethodPK
        {
            get { return this._nodeTypeMethodPK; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetServerFolders

#pragma warning disable 1591

    /// <summary>
    /// Result row for spGetServerFolders, one folder path per row.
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
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetTableSequences

#pragma warning disable 1591

    /// <summary>
    /// Result row for spGetTableSequences, describing a sequence range from SeqFrom to SeqUntil,
    /// its current value and percent used.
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
        }

        [DataMember]
        public int SeqCurrent
        {
            get { return this._seqCurrent; }
        }

        [DataMember]
        public int SeqFrom
        {
            get { return this._seqFrom; }
        }

        [DataMember]
        public string SeqName
        {
            get { return this._seqName; }
        }

        [DataMember]
        public int SeqUntil
        {
            get { return this._seqUntil; }
        }

        [DataMember]
        public string TableName
        {
            get { return this._tableName; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spGetValidOperatorGroups

#pragma warning disable 1591

    /// <summary>
    /// Result row for spGetValidOperatorGroups, pairing a group key with its name.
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
        }

        [DataMember]
        public int Pk
        {
            get { return this._pk; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spInitSubscriber

#pragma warning disable 1591

    /// <summary>
    /// Result row for spInitSubscriber, holding a single long value.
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
        }
    }

#pragma warning restore 1591

    #endregion

    #region spJoinClientSession

#pragma warning disable 1591

    /// <summary>
    /// Result row for spJoinClientSession. It carries a user name and password as plain strings
    /// that are serialized as data members.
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
        }

        [DataMember]
        public bool SwitchAccount
        {
            get { return this._switchAccount; }
        }

        [DataMember]
        public string UserName
        {
            get { return this._userName; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spLogoutAOROperator

#pragma warning disable 1591

    /// <summary>
    /// Same shape as SpGetLogoutRestrictionsResult, but it is a separate type because each
    /// procedure maps to its own result class.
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
        }

        [DataMember]
        public int AreaPK
        {
            get { return this._areaPK; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spSwitchAOROperator

#pragma warning disable 1591

    /// <summary>
    /// Result row for spSwitchAOROperator, pairing a key with a name.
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
        }

        [DataMember]
        public int Pk
        {
            get { return this._pk; }
        }
    }

#pragma warning restore 1591

    #endregion

    #region spSwitchClientSession

#pragma warning disable 1591

    /// <summary>
    /// Result row for spSwitchClientSession. Failed marks whether the switch was refused, and
    /// ResultPK and ResultName identify the result.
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
        }

        [DataMember]
        public string ResultName
        {
            get { return this._resultName; }
        }

        [DataMember]
        public int ResultPK
        {
            get { return this._resultPK; }
        }
    }

#pragma warning restore 1591

    #endregion
}
