/*
 * Writes one access log entry through a data context from the factory: the node, card, user,
 * event, message and time values go straight to the context's own LogAccess.
 */
namespace Solrovia.Unison.Driver.AccessControl.AccessLogs
{
    using System;
    using Solrovia.Unison.Model.Interfaces;

    internal class AccessLogProviderService : IAccessLogProviderService
    {
        private readonly IUnisonDataContextFactory _dcf;

        public AccessLogProviderService(IUnisonDataContextFactory factory)
        {
            this._dcf = factory;
        }

        public void LogAccess(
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
            DateTime accessDateTime)
        {
            // A new context is created and disposed for every entry, so no context is shared
            // between calls.
            using (var uddc = this._dcf.NewContext())
            {
                // The context takes nodeLabel as its last argument rather than third, so keep this
                // order if either signature changes.
                uddc.LogAccess(
                    nodePk,
                    nodeName,
                    cardPk,
                    cardName,
                    userPk,
                    userName,
                    eventPk,
                    eventName,
                    message,
                    accessDateTime,
                    nodeLabel);
            }
        }
    }
}
