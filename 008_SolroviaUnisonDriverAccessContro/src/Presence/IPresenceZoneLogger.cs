/*
 * Contract for recording presence for a card at a door, given the door key, an in-reader flag and
 * a time.
 */
namespace Solrovia.Unison.Driver.AccessControl.Presence
{
    using System;

    public interface IPresenceZoneLogger
    {
        void LogPresence(int doorPk, Model.Entities.Card card, bool inReader, DateTime dateTime);
    }
}
