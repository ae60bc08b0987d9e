using NeoLinq;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Contains information about the changed entities in the datastore
    /// </summary>
    public interface IDatastore
    {
        /// <summary>
        /// Returns the changed entities in one of the datastores tables since the specified version number
        /// </summary>
        /// <param name="fromVersion">Specifies the version number from which to retreive changed data</param>
        /// <returns>An IQueryable object of changed entities</returns>
        IQueryable<IDatastoreEntity> GetChangedEntities(long fromVersion);

        /// <summary>
        /// The first method in a change event. Called to signal the datastore that the version specified should be frozen. Update the datastore cache
        /// to contain only objects that were alive befor the specified version number. Returns the objects that will be referenced in the other event handlers.
        /// </summary>
        /// <param name="fromSafeVersion">The start of the changed version range.</param>
        /// <param name="toSafeVersion">The end of the changed version range.</param>
        /// <param name="changedEntities">The changed entities.</param>
        IEnumerable<IDatastoreEntity> BeginUpdate(long fromSafeVersion, long toSafeVersion, IReadOnlyCollection<IDatastoreEntity> changedEntities);
        
        /// <summary>
        /// Sends the notify event of a change event. This is the step in the change event when objects query datastore for changed objects.
        /// </summary>
        /// <param name="fromSafeVersion">The start of the changed version range.</param>
        /// <param name="toSafeVersion">The end of the changed version range.</param>
        void SendNotifyEvents(long fromSafeVersion, long toSafeVersion);

        /// <summary>
        /// Sends the object change event of a change event.
        /// </summary>
        /// <param name="fromSafeVersion">The start of the changed version range.</param>
        /// <param name="toSafeVersion">The end of the changed version range.</param>
        /// <param name="changedEntities">The changed entities.</param>
        void SendEntityEvents(long fromSafeVersion, long toSafeVersion, IReadOnlyCollection<IDatastoreEntity> changedEntities);

        /// <summary>
        /// The last method in the change event.
        /// </summary>
        /// <param name="fromSafeVersion">The start of the changed version range.</param>
        /// <param name="toSafeVersion">The end of the changed version range.</param>
        /// <param name="changedEntities">The changed entities.</param>
        void EndUpdate(long fromSafeVersion, long toSafeVersion, IReadOnlyCollection<IDatastoreEntity> changedEntities);

        /// <summary>
        /// Indicates if an entity is cached by the datastore
        /// </summary>
        /// <param name="iPK">
        /// PK of the entity to check for cached, should be unique across the datastore tables.
        /// </param>
        bool IsCached(int iPK);

    }
}
