/*
 * Declares a datastore entity that holds only the time a presence-zone user entered.
 */
using System;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IPresenceZoneUser : IDatastoreEntity
    {
        DateTime EntranceTime { get; set; }
    }
}
