/*
 * Log entry for one access event. It derives from IDatabaseEntity rather than IDatastoreEntity, so
 * it has no deletion flag or create version, only its own read-only Version. Node, card, user and
 * event each appear as a key paired with a name string, so the entry can be read without looking
 * up the referenced rows.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface IAccessLog : IDatabaseEntity
    {
        int NodePK
        {
            get;
            set;
        }
        string NodeName
        {
            get;
            set;
        }
        int CardPK
        {
            get;
            set;
        }
        string CardName
        {
            get;
            set;
        }
        int UserPK
        {
            get;
            set;
        }
        string UserName
        {
            get;
            set;
        }
        int EventPK
        {
            get;
            set;
        }
        string EventName
        {
            get;
            set;
        }
        string LogMessage
        {
            get;
            set;
        }
        /// <summary>
        /// AccessDate and LogDate are separate values, one for the access and one for the log
        /// entry.
        /// </summary>
        DateTime AccessDate
        {
            get;
            set;
        }
        DateTime LogDate
        {
            get;
            set;
        }
        /// <summary>
        /// Version is read-only here, as on the datastore entities, but is declared directly
        /// because this type does not inherit it.
        /// </summary>
        long Version
        {
            get;
        }
        string NodeLabel
        {
            get;
            set;
        }
    }
}
