/*
 * Contract for recording access events. Each overload takes a status event and names the card and
 * user either as entities or as identifier strings, with an optional message. Overloads with a
 * DateTime take the event time from the caller; the others leave the time to the implementation.
 */
namespace Solrovia.Unison.Driver.AccessControl
{
    using System;

    using Acc = Solrovia.Unison.Driver.AccessControl;
    using Stat = Solrovia.Unison.Driver.Status;

    public interface IAccessLogger
    {
        void LogAccess(
            Stat.IStatusRecord statusEvent, 
            Solrovia.Unison.Model.Entities.Card card, 
            Solrovia.Unison.Model.Entities.User user,
            string message = "");

        void LogAccess(
            Stat.IStatusRecord statusEvent, 
            Solrovia.Unison.Model.Entities.Card card,
            Solrovia.Unison.Model.Entities.User user,
            DateTime utcEventTime, 
            string message = "");

        void LogAccess(
            Stat.IStatusRecord statusEvent, 
            string cardId, 
            string userId,
            string message = "");

        void LogAccess(
            Stat.IStatusRecord statusEvent, 
            string cardId, 
            string userId, 
            DateTime utcEventTime, 
            string message = "");
    }
}
