/*
 * Contract for writing one flat access log record from node, card, user and event keys and names,
 * plus a message and an access time.
 */
namespace Solrovia.Unison.Driver.AccessControl.AccessLogs
{
    using System;

    internal interface IAccessLogProviderService
    {
        void LogAccess(
            int nodePk,
            string nodeName,
            string nodeLabel,
            int cardPk,
            string cardName,
            int userPk,
            string userName,
            int eventPk,
            string eventName,
            string message,
            DateTime accessDateTime);
    }
}
