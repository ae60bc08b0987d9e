using System.Runtime.Serialization;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Serializable row for a method call log. All properties are read-only, and the data is filled
    /// only by the MethodCall constructor or by deserialization.
    /// </summary>
    [DataContract]
    public class SpGetMethodCallsResult
    {
        private System.DateTime _activationDate;
        private int? _alarmPK;
        private int? _causePK;
        private string _causeText;
        private bool _isRecall;
        /// <summary>
        /// LogName and SourceIP start out as empty strings, but the MethodCall constructor
        /// overwrites them with whatever the source holds, null included.
        /// </summary>
        private string _logName = string.Empty;
        private MethodCallLogType _logType;
        private int _methodCallPK;
        private int _methodPK;
        private int _nodePK;
        private int? _operatorPK;
        private int? _queueID;
        private string _sourceIP = string.Empty;
        private int? _sourceNodePK;
        private int? _userPK;

        /// <summary>
        /// Parameterless constructor; every field stays at its default, with nullable keys null.
        /// </summary>
        public SpGetMethodCallsResult()
        {
        }

        /// <summary>
        /// IsRecall and UserPK are not copied from MethodCall, so here they stay false and null.
        /// </summary>
        public SpGetMethodCallsResult(MethodCall methodCall)
        {
            _nodePK = methodCall.Node_fk;
            _activationDate = methodCall.ActivationDate;
            _alarmPK = methodCall.Alarm_fk;
            _causePK = methodCall.Cause_fk;
            _causeText = methodCall.CauseText;
            _methodCallPK = methodCall.Pk;
            _methodPK = methodCall.Method_fk;
            _operatorPK = methodCall.Operator_fk;
            _queueID = methodCall.QueueID;
            _sourceIP = methodCall.SourceIP;
            _sourceNodePK = methodCall.SourceNode_fk;
            _logType = methodCall.LogType;
            _logName = methodCall.LogName;
        }

        [DataMember]
        public System.DateTime ActivationDate
        {
            get
            {
                return _activationDate;
            }
        }

        [DataMember]
        public int? AlarmPK
        {
            get
            {
                return _alarmPK;
            }
        }

        [DataMember]
        public int? CausePK
        {
            get
            {
                return _causePK;
            }
        }

        [DataMember]
        public string CauseText
        {
            get
            {
                return _causeText;
            }
        }

        [DataMember]
        public bool IsRecall
        {
            get
            {
                return _isRecall;
            }
        }

        [DataMember]
        public string LogName
        {
            get
            {
                return _logName;
            }
        }

        [DataMember]
        public MethodCallLogType LogType
        {
            get
            {
                return _logType;
            }
        }

        [DataMember]
        public int MethodCallPK
        {
            get
            {
                return _methodCallPK;
            }
        }

        [DataMember]
        public int MethodPK
        {
            get
            {
                return _methodPK;
            }
        }

        [DataMember]
        public int NodePK
        {
            get
            {
                return _nodePK;
            }
        }

        [DataMember]
        public int? OperatorPK
        {
            get
            {
                return _operatorPK;
            }
        }

        [DataMember]
        public int? QueueID
        {
            get
            {
                return _queueID;
            }
        }

        [DataMember]
        public string SourceIP
        {
            get
            {
                return _sourceIP;
            }
        }

        [DataMember]
        public int? SourceNodePK
        {
            get
            {
                return _sourceNodePK;
            }
        }

        [DataMember]
        public int? UserPK
        {
            get
            {
                return _userPK;
            }
        }
    }
}
