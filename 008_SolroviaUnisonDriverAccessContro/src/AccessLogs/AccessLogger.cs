/*
 * Turns a status event plus card and user data into one flat call on the access log provider
 * service. Overloads without a time stamp read DateTime.UtcNow and delegate to the timed ones. The
 * entity overloads pass the card and user primary keys and names. The string overloads pass 0 for
 * both keys and put the given identifiers where the names go.
 */
namespace Solrovia.Unison.Driver.AccessControl.AccessLogs
{
    using System;
    using Acc = Solrovia.Unison.Driver.AccessControl;
    using Stat = Solrovia.Unison.Driver.Status;

    internal class AccessLogger : IAccessLogger
    {
        private readonly IAccessLogProviderService _provider;

        public AccessLogger(IAccessLogProviderService provider)
        {
            this._provider = provider;
        }

        public void LogAccess(
            Stat.IStatusRecord statusEvent, 
            Solrovia.Unison.Model.Entities.Card card, 
            Solrovia.Unison.Model.Entities.User user, 
            string message = "")
        {
            // The time is read at this call, so the entry carries the moment LogAccess ran.
            this.LogAccess(statusEvent, card, user, DateTime.UtcNow, message);
        }

        public void LogAccess(
            Stat.IStatusRecord statusEvent, 
            Solrovia.Unison.Model.Entities.Card card, 
            Solrovia.Unison.Model.Entities.User user, 
            DateTime utcEventTime,  
            string message = "")
        {
            // statusEvent, card and user are read with no null check, so none of them may be null;
            // node fields and the status key and name all come from statusEvent.
            this._provider.LogAccess(
                statusEvent.NodePk,
                statusEvent.NodeName,
                statusEvent.NodeLabel,
                card.Pk, 
                card.Name, 
                user.Pk, 
                user.Name, 
                statusEvent.StatusPk,
                statusEvent.StatusName,
                message,
                utcEventTime);
        }

        public void LogAccess(
            Stat.IStatusRecord statusEvent, 
            string cardId, 
            string userId, 
            string message = "")
        {
            this.LogAccess(statusEvent, cardId, userId, DateTime.UtcNow, message);
        }

        /// <summary>
        /// statusEvent must not be null; its node and status fields are read directly.
        /// </summary>
        public void LogAccess(
            Stat.IStatusRecord statusEvent, 
            string cardId,
            string userId, 
            DateTime utcEventTime, 
            string message = "")
        {
            this._provider.LogAccess(
                statusEvent.NodePk,
                statusEvent.NodeName,
                statusEvent.NodeLabel,
                0, 
                cardId, 
                0, 
                userId,
                statusEvent.StatusPk,
                statusEvent.StatusName,
                message,
                utcEventTime);
        }
    }
}
