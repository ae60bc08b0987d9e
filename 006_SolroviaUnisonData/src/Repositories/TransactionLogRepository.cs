/*
 * Writes audit records by calling three stored procedures, for card access, node communication and
 * method calls, through the inherited ExecuteSqlCommand. Each call passes one typed SqlParameter
 * per procedure argument. The methods return nothing, and the class holds no fields of its own.
 * Strings are sent as given, except for three optional names in LogMethodCall, which become DBNull
 * when blank.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    /// <summary>
    /// Gets query support for AccessLog rows from the base; its own members only write, through
    /// procedures.
    /// </summary>
    public class TransactionLogRepository : QueryRepositoryBase<AccessLog>, ITransactionLogRepository
    {
        /// <summary>
        /// Unlike the term repositories, passes no device key to the base.
        /// </summary>
        public TransactionLogRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true) : base(
            dbContext, allowProxyCreation)
        {
        }

        /// <summary>
        /// The placeholders in the command text are named, but the procedure receives them by
        /// position, so their order must match the procedure's own argument order. nodeLabel sits
        /// third in the text, though it is last here. nodeLabel defaults to an empty string, which
        /// is sent as text, not as NULL. accessDateTime goes as SqlDbType.DateTime, which has a
        /// narrower range and coarser precision than .NET DateTime, so default(DateTime) cannot be
        /// stored.
        /// </summary>
        public void LogAccess(int nodePk, string nodeName, int cardPk, string cardName, int userPk, string userName,
            int eventPk, string eventName, string message, DateTime accessDateTime, string nodeLabel = "")
        {
            // ReSharper disable once AccessToDisposedClosure
            ExecuteSqlCommand(
                "spLogAccess @iNodePK,@strNodeName,@strNodeLabel,@iCardPK,@strCardName,@iUserPK,@strUserName,@iEventPK,@strEventName,@strMessage,@dtAccessDate",
                new SqlParameter
                {
                    ParameterName = "iNodePK",
                    SqlDbType = SqlDbType.Int,
                    Value = nodePk
                }, new SqlParameter
                {
                    ParameterName = "strNodeName",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = nodeName
                }, new SqlParameter
                {
                    ParameterName = "strNodeLabel",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = nodeLabel
                }, new SqlParameter
                {
                    ParameterName = "iCardPK",
                    SqlDbType = SqlDbType.Int,
                    Value = cardPk
                }, new SqlParameter
                {
                    ParameterName = "strCardName",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = cardName
                }, new SqlParameter
                {
                    ParameterName = "iUserPK",
                    SqlDbType = SqlDbType.Int,
                    Value = userPk
                }, new SqlParameter
                {
                    ParameterName = "strUserName",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = userName
                }, new SqlParameter
                {
                    ParameterName = "iEventPK",
                    SqlDbType = SqlDbType.Int,
                    Value = eventPk
                }, new SqlParameter
                {
                    ParameterName = "strEventName",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = eventName
                }, new SqlParameter
                {
                    ParameterName = "strMessage",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = message
                }, new SqlParameter
                {
                    ParameterName = "dtAccessDate",
                    SqlDbType = SqlDbType.DateTime,
                    Value = accessDateTime
                });
        }

        /// <summary>
        /// Same pattern as LogAccess for one message exchanged with a node. Direction and message
        /// type are free strings; nothing checks them against a fixed set.
        /// </summary>
        public void LogCommunication(int nodePK, string nodeName, string direction, string msgType, string msg,
            DateTime communicationDate)
        {
            // ToString on direction and msgType returns the same string, so a null for either
            // throws NullReferenceException before the command is built. The other string
            // arguments go through unchanged.
            ExecuteSqlCommand(
                "spLogCommunication @iNodePK,@strNodeName,@strDirection,@strMsgType,@StrMsg,@dtCommunicationDate",
                new SqlParameter
                {
                    ParameterName = "iNodePK",
                    SqlDbType = SqlDbType.Int,
                    Value = nodePK
                }, new SqlParameter
                {
                    ParameterName = "strNodeName",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = nodeName
                }, new SqlParameter
                {
                    ParameterName = "strDirection",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = direction.ToString()
                }, new SqlParameter
                {
                    ParameterName = "strMsgType",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = msgType.ToString()
                }, new SqlParameter
                {
                    ParameterName = "StrMsg",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = msg
                }, new SqlParameter
                {
                    ParameterName = "dtCommunicationDate",
                    SqlDbType = SqlDbType.DateTime,
                    Value = communicationDate
                });
        }

        /// <summary>
        /// Sends one method-call record of twenty fields. Every int, including zero, goes as given,
        /// and logType is nullable but defaults to 0. alarmTypeName, causeName and causeText are
        /// the only arguments normalised. For example, "Fire" is sent as is, while null, "" or "
        /// " becomes DBNull.Value, so the procedure receives NULL instead of blank text.
        /// </summary>
        public void LogMethodCall(
            int methodKey,
            int status,
            string message,
            int methodDefKey,
            string methodDefName,
            int nodeKey,
            string nodeName,
            string sourceIp,
            DateTime activationTime,
            int alarmKey,
            int alarmTypeKey,
            string alarmTypeName,
            int operatorKey,
            string operatorName,
            int causeKey,
            string causeName,
            string causeText,
            string nodeLabel = "",
            int? logType = 0,
            string logName = "")
        {
            // As in LogAccess, argument order in the text must match the procedure. nodeLabel is
            // eighth in the text but eighteenth in this signature, and logType and logName come
            // last in both. sourceIp is the only string sent as VarChar rather than NVarChar.
            ExecuteSqlCommand(
                "spLogMethodCall @iMethodCallPK, @iResponseStatus, @strResponseData, @iMethodPK, @strMethodName, @iNodePK, @strNodeName, @strNodeLabel, @strSourceIP, @dtActivationDate, @iAlarmPK, @iAlarmTypePK, @strAlarmTypeName, @iOperatorPK, @strOperatorName, @iCausePK, @strCauseName, @strCauseText, @logType, @logName",
                new SqlParameter
                {
                    ParameterName = "iMethodCallPK",
                    SqlDbType = SqlDbType.Int,
                    Value = methodKey
                }, new SqlParameter
                {
                    ParameterName = "iResponseStatus",
                    SqlDbType = SqlDbType.Int,
                    Value = status
                }, new SqlParameter
                {
                    ParameterName = "strResponseData",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = message
                }, new SqlParameter
                {
                    ParameterName = "iMethodPK",
                    SqlDbType = SqlDbType.Int,
                    Value = methodDefKey
                }, new SqlParameter
                {
                    ParameterName = "strMethodName",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = methodDefName
                }, new SqlParameter
                {
                    ParameterName = "iNodePK",
                    SqlDbType = SqlDbType.Int,
                    Value = nodeKey
                }, new SqlParameter
                {
                    ParameterName = "strNodeName",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = nodeName
                }, new SqlParameter
                {
                    ParameterName = "strNodeLabel",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = nodeLabel
                }, new SqlParameter
                {
                    ParameterName = "strSourceIP",
                    SqlDbType = SqlDbType.VarChar,
                    Value = sourceIp
                }, new SqlParameter
                {
                    ParameterName = "dtActivationDate",
                    SqlDbType = SqlDbType.DateTime,
                    Value = activationTime
                }, new SqlParameter
                {
                    ParameterName = "iAlarmPK",
                    SqlDbType = SqlDbType.Int,
                    Value = alarmKey
                }, new SqlParameter
                {
                    ParameterName = "iAlarmTypePK",
                    SqlDbType = SqlDbType.Int,
                    Value = alarmTypeKey
                }, new SqlParameter
                {
                    ParameterName = "strAlarmTypeName",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = !string.IsNullOrWhiteSpace(alarmTypeName) ? alarmTypeName : (object) DBNull.Value
                }, new SqlParameter
                {
                    ParameterName = "iOperatorPK",
                    SqlDbType = SqlDbType.Int,
                    Value = operatorKey
                }, new SqlParameter
                {
                    ParameterName = "strOperatorName",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = operatorName
                }, new SqlParameter
                {
                    ParameterName = "iCausePK",
                    SqlDbType = SqlDbType.Int,
                    Value = causeKey
                }, new SqlParameter
                {
                    ParameterName = "strCauseName",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = !string.IsNullOrWhiteSpace(causeName) ? causeName : (object) DBNull.Value
                }, new SqlParameter
                {
                    ParameterName = "strCauseText",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = !string.IsNullOrWhiteSpace(causeText) ? causeText : (object) DBNull.Value
                }, new SqlParameter
                {
                    ParameterName = "logType",
                    SqlDbType = SqlDbType.Int,
                    Value = logType,
                }, new SqlParameter
                {
                    ParameterName = "logName",
                    SqlDbType = SqlDbType.NVarChar,
                    Value = logName
                });
        }
    }
}
