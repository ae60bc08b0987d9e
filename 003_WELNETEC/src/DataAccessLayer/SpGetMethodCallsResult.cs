/*
 * Flattens a MethodCall entity into a serializable row of keys, a timestamp and log details. The
 * copying constructor reads each value once from the entity. The parameterless constructor leaves
 * every field at its default for deserialization to fill. Nullable keys carry over unchanged, so a
 * null foreign key on the entity stays null here.
 */
using System.Runtime.Serialization;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Serializable row for a method call log. All setters are private, and the data is filled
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
        /// These empty-string initialisers matter only for the parameterless constructor; the
        /// copying constructor overwrites both with the values from MethodCall.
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
        /// LogName and SourceIP start empty, CauseText null, nullable keys null, and numbers and
        /// LogType at zero.
        /// </summary>
        public SpGetMethodCallsResult()
        {
        }

        /// <summary>
        /// Copies thirteen of the fifteen fields. IsRecall and UserPK are not set here, so rows
        /// built this way have IsRecall false and UserPK null. methodCall must not be null, because
        /// the first line dereferences it.
        /// </summary>
        public SpGetMethodCallsResult(MethodCall methodCall)
        {
            _nodePK = methodCall.Node_fk;
            _activationDate = methodCall.ActivationDate;
            _alarmPK = methodCall.Alarm_fk;
            _causePK = methodCall.Cause_fk;
            _causeText = methodCall.CauseText;
            // The entity's own Pk becomes MethodCallPK, while Method_fk becomes MethodPK; these
            // are two different keys despite the similar names.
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
            private set
            {
                _activationDate = value;
            }
        }

        [DataMember]
        public int? AlarmPK
        {
            get
            {
                return _alarmPK;
            }
            private set
            {
                _alarmPK = value;
            }
        }

        [DataMember]
        public int? CausePK
        {
            get
            {
                return _causePK;
            }
            private set
            {
                _causePK = value;
            }
        }

        [DataMember]
        public string CauseText
        {
            get
            {
                return _causeText;
            }
            private set
            {
                _causeText = value;
            }
        }

        /// <summary>
        /// Only deserialization can make this true, since the copying constructor never assigns it.
        /// </summary>
        [DataMember]
        public bool IsRecall
        {
            get
            {
                return _isRecall;
            }
            private set
            {
                _isRecall = value;
            }
        }

        [DataMember]
        public string LogName
        {
            get
            {
                return _logName;
            }
            private set
            {
                _logName = value;
            }
        }

        /// <summary>
        /// Copied from MethodCall.LogType; with the parameterless constructor it holds the enum's
        /// zero value.
        /// </summary>
        [DataMember]
        public MethodCallLogType LogType
        {
            get
            {
                return _logType;
            }
            private set
            {
                _logType = value;
            }
        }

        [DataMember]
        public int MethodCallPK
        {
            get
            {
                return _methodCallPK;
            }
            private set
            {
                _methodCallPK = value;
            }
        }

        [DataMember]
        public int MethodPK
        {
            get
            {
                return _methodPK;
            }
            private set
            {
                _methodPK = value;
            }
        }

        [DataMember]
        public int NodePK
        {
            get
            {
                return _nodePK;
            }
            private set
            {
                _nodePK = value;
            }
        }

        [DataMember]
        public int? OperatorPK
        {
            get
            {
                return _operatorPK;
            }
            private set
            {
                _operatorPK = value;
            }
        }

        [DataMember]
        public int? QueueID
        {
            get
            {
                return _queueID;
            }
            private set
            {
                _queueID = value;
            }
        }

        [DataMember]
        public string SourceIP
        {
            get
            {
                return _sourceIP;
            }
            private set
            {
                _sourceIP = value;
            }
        }

        [DataMember]
        public int? SourceNodePK
        {
            get
            {
                return _sourceNodePK;
            }
            private set
            {
                _sourceNodePK = value;
            }
        }

        /// <summary>
        /// Like IsRecall, this is filled only by deserialization, not by the copying constructor.
        /// </summary>
        [DataMember]
        public int? UserPK
        {
            get
            {
                return _userPK;
            }
            private set
            {
                _userPK = value;
            }
        }
    }
}
