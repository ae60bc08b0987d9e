using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    /// <summary>
    /// Access log repository that also writes method call log entries.
    /// </summary>
    public interface ITransactionLogRepository : IQueryRepository<AccessLog>, IDisposable
    {
        /// <summary>
        /// Log an access transaction
        /// </summary>
        /// <param name="nodePk">The node pk of the where the access occurred</param>
        /// <param name="nodeName">The name of the node</param>
        /// <param name="cardPk">The the identifier of the card.</param>
        /// <param name="cardName">The name of the card</param>
        /// <param name="userPk">The user pk</param>
        /// <param name="userName">The user name</param>
        /// <param name="eventPk">Event</param>
        /// <param name="eventName">Name of event</param>
        /// <param name="message">Message associated</param>
        /// <param name="accessDateTime">Date and time of the event.</param>
        /// <param name="nodeLabel">The node label</param>
        void LogAccess(int nodePk, string nodeName, int cardPk,
                        string cardName, int userPk, string userName, int eventPk,
                        string eventName, string message, DateTime accessDateTime, string nodeLabel = "");

        /// <summary>
        /// Logs a method call with its alarm, operator and cause details; nodeLabel, logType and
        /// logName are optional, and logType defaults to 0.
        /// </summary>
        void LogMethodCall(int methodKey, int status, string message,
                            int methodDefKey, string methodDefName,
                            int nodeKey, string nodeName,
                            string sourceIp, DateTime activationTime,
                            int alarmKey, int alarmTypeKey, string alarmTypeName,
                            int operatorKey, string operatorName, int causeKey, string causeName, string causeText, string nodeLabel = "", int? logType = 0, string logName = "");

    }
}
