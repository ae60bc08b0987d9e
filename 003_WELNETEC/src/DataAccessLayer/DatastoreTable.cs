/*
 * Wraps a LINQ table of versioned, soft-deleted entities and adds several things on top of it:
 * soft deletes, a change-propagation cycle, a queue of bulk inserts, node-reference helpers and
 * keyed element caches. During a change cycle the caller runs BeginUpdate (enumerating its
 * result), then SendNotifyEvents and SendEntityEvents, then EndUpdate. In that cycle, changed rows
 * are merged into cached instances or attached as fresh copies, subscribers are notified, and
 * deleted rows are detached. Subscribing to events and attaching or detaching entities both
 * recompute whether the context must feed this table updates. Bulk inserts are queued until the
 * context asks for a DataTable of unsaved rows and then clears the queue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Extensions.Logging;
using NeoLinq;
using Solrovia.Unison.Abstractions.Extensions;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    public class DatastoreTable<T> : DatabaseTable<T>, IDatastore, IInternalUnisonTable where T : class, IContextEntity, IDatastoreEntity
    {
        #region Properties & Fields

        /// <summary>
        /// Dictionary of every non-deleted row by Pk; it stays null until CheckCacheAll first runs
        /// with CacheAll set, and afterwards UpdateCache keeps it current.
        /// </summary>
        private Dictionary<int, T> EntityCache;

        /// <summary>
        /// Hides the base Context with a cast, so it throws InvalidCastException if the base
        /// context is not a WELNETEC4Main.
        /// </summary>
        public new WELNETEC4Main Context => (WELNETEC4Main)base.Context;
        public WELNETEC4Main MainDB => Context;

        /// <summary>
        /// Turning this off does not clear an already-built EntityCache; it only stops UpdateCache
        /// from maintaining it.
        /// </summary>
        public bool CacheAll { get; set; }

        /// <summary>
        /// Allows for single entities to be updated without potential obtaining and detaching more than a single entity.
        /// </summary>
        /// <param name="id"></param>
        public void DeleteByEntityId(int id)
        {
            // Soft delete done with a direct SQL command; rows already flagged are left untouched,
            // and no loaded entity or cache is changed.
            Context.ExecuteCommand($"UPDATE [{TableName}] SET IsDeleted=1 WHERE pk={id} AND IsDeleted=0");
        }

        public void DeleteByEntityIds(IEnumerable<int> ids)
        {
            // The empty case returns early because an empty IN() list would make invalid SQL; ids
            // is enumerated twice, once here and once by the join.
            if (!ids.Any())
            {
                return;
            }
            Context.ExecuteCommand($"UPDATE [{TableName}] SET IsDeleted=1 WHERE pk IN({String.Join(",", ids)}) AND IsDeleted=0");
        }
        #endregion

        #region Entity Action Events

        public event DbTableNotificationHandler OnDbNotify;

        /// <summary>
        /// Each add or remove recomputes the context's need-updates flag for this table, so that
        /// flag always follows the current subscriptions.
        /// </summary>
        public event DbObjectActionHandler<T> OnObjectAction
        {
            add
            {
                _OnObjectAction += value;
                UpdateContextNeedEntityUpdates();
            }
            remove
            {
                _OnObjectAction -= value;
                UpdateContextNeedEntityUpdates();
            }
        }

        private event DbObjectActionHandler<T> _OnObjectAction;

        public event DbTableNotificationObjectActionHandler<T> OnDbNotifyObjectAction
        {
            add
            {
                _OnDbNotifyObjectAction += value;
                UpdateContextNeedEntityUpdates();
            }
            remove
            {
                _OnDbNotifyObjectAction -= value;
                UpdateContextNeedEntityUpdates();
            }
        }
        /// <summary>
        /// True if either per-entity or batch subscribers exist; used both for the context flag and
        /// to decide whether BeginUpdate attaches uncached rows.
        /// </summary>
        public bool AnyOnObjectActionSubscription => _OnObjectAction != null || _OnDbNotifyObjectAction != null;
        private event DbTableNotificationObjectActionHandler<T> _OnDbNotifyObjectAction;
        #endregion

        #region Bulk Inserts

        /// <summary>
        /// Set of entities queued for bulk insert; duplicates by equality collapse, and it is
        /// emptied only through ClearBulkInserts.
        /// </summary>
        private HashSet<T> BulkInsertEntities { get; } = new HashSet<T>();

        #endregion

        #region Bulk Entity Caching

        /// <summary>
        /// Arbitrary string-keyed caches of entities and entity collections; nothing in this class
        /// ever evicts from them.
        /// </summary>
        private Dictionary<String, T> ElementCache { get; } = new Dictionary<String, T>();
        private Dictionary<String, IReadOnlyCollection<T>> ElementCollectionCache { get; } = new Dictionary<String, IReadOnlyCollection<T>>();

        #endregion

        #region Constructor

        /// <summary>
        /// Internal constructor, so tables are created only by the data-access assembly from a
        /// context.
        /// </summary>
        internal DatastoreTable(NeoContext pContext) : base(pContext)
        {
        }

        IQueryable<IDatastoreEntity> IDatastore.GetChangedEntities(Int64 fromVersion)
        {
            // Versions above fromVersion count as changed, so passing 10 returns rows at version
            // 11 and later, deleted rows included.
            return this.Where(o => o.Version > fromVersion);
        }

        /// <summary>
        /// This is a lazy iterator, so no merging, attaching or cache updating happens until the
        /// result is enumerated. Every item must be a T, otherwise the foreach cast throws.
        /// </summary>
        IEnumerable<IDatastoreEntity> IDatastore.BeginUpdate(Int64 fromSafeVersion, Int64 toSafeVersion, IReadOnlyCollection<IDatastoreEntity> changedEntities)
        {
            bool hasEntityEvents = AnyOnObjectActionSubscription;
            foreach (T changedEntity in changedEntities)
            {
                // A row already held in the identity cache is refreshed in place, so existing
                // references to that instance see the new values.
                T existingEntity = GetCachedObject(changedEntity.Pk);
                if (existingEntity != null)
                {
                    RefreshEntity(changedEntity, existingEntity, true);
                    UpdateCache(existingEntity);
                    yield return existingEntity;
                    continue;
                }
                // An uncached row is only attached when someone listens for entity events;
                // otherwise it is skipped and not yielded.
                if (hasEntityEvents)
                {
                    // The row is cloned and its Context cleared before Attach, so the attached
                    // instance belongs to this table rather than to the object that delivered the
                    // change.
                    T newEntity = (T)changedEntity.Clone(false);
                    newEntity.Context = null;
                    Attach(newEntity);
                    UpdateCache(newEntity);
                    yield return newEntity;
                    continue;
                }
            }
        }

        private void UpdateCache(T entity)
        {
            // Does nothing until the full cache has been built and CacheAll is on; deleted rows
            // are dropped from it and all others are upserted by Pk.
            if (EntityCache == null || !CacheAll)
            {
                return;
            }
            if (entity.IsDeleted)
            {
                EntityCache.Remove(entity.Pk);
            }
            else
            {
                EntityCache[entity.Pk] = entity;
            }
        }

        void IDatastore.SendNotifyEvents(Int64 fromSafeVersion, Int64 toSafeVersion)
        {
            CallDBNotify(fromSafeVersion, toSafeVersion);
        }

        void IDatastore.SendEntityEvents(Int64 fromSafeVersion, Int64 toSafeVersion, IReadOnlyCollection<IDatastoreEntity> changedEntities)
        {
            // Batch subscribers receive the whole set first; after that, per-entity subscribers
            // get one call per entity together with the action derived from fromSafeVersion.
            CallObjectActions(fromSafeVersion, toSafeVersion, changedEntities);
            if (_OnObjectAction != null)
            {
                foreach (IDatastoreEntity changedEntity in changedEntities)
                {
                    CallObjectAction(fromSafeVersion, toSafeVersion, changedEntity);
                }
            }
        }

        void IDatastore.EndUpdate(Int64 fromSafeVersion, Int64 toSafeVersion, IReadOnlyCollection<IDatastoreEntity> changedEntities)
        {
            // Runs last in the cycle, after events have fired, so that handlers could still reach
            // deleted entities before they are detached.
            foreach (IDatastoreEntity changedEntity in changedEntities)
            {
                if (changedEntity.IsDeleted)
                {
                    Detach((T)changedEntity);
                }
            }
        }

        private void CallDBNotify(Int64 fromSafeVersion, Int64 toSafeVersion)
        {
            // The delegate is copied to a local before the null check, so a concurrent unsubscribe
            // cannot null it between the check and the call.
            DbTableNotificationHandler handler = OnDbNotify;
            if (handler != null)
            {
                handler(fromSafeVersion, toSafeVersion);
            }
        }
        private void CallObjectActions(Int64 fromSafeVersion, Int64 toSafeVersion, IReadOnlyCollection<IDatastoreEntity> changedEntities)
        {
            var notifyAction = _OnDbNotifyObjectAction;
            if (notifyAction != null)
            {
                // Cast<T> is lazy, so a non-T item throws only when the handler enumerates it.
                notifyAction(changedEntities.Cast<T>(), fromSafeVersion, toSafeVersion);
            }
        }

        private void CallObjectAction(Int64 fromSafeVersion, Int64 toSafeVersion, IDatastoreEntity changedEntity)
        {
            var action = _OnObjectAction;
            if (action != null)
            {
                action((T)changedEntity, changedEntity.GetDbAction(fromSafeVersion));
                return;
            }
        }

        private void UpdateContextNeedEntityUpdates()
        {
            // The table needs updates while any subscription exists or the identity cache holds at
            // least one item; for example, the last detach with no subscribers sets it to false.
            MainDB.SetNeedsEntityUpdates(TableName, AnyOnObjectActionSubscription || Cache.ItemCount > 0);
        }

        protected override void OnEntityAttached(T entity)
        {
            UpdateContextNeedEntityUpdates();
        }

        protected override void OnEntityDetached(T entity)
        {
            UpdateContextNeedEntityUpdates();
        }

        internal T GetCachedObject(int iPK)
        {
            // The cast returns null when Cache returns null, which is how IsCached tells whether
            // an entry is present.
            return (T)Cache.GetItem(iPK);
        }
        /// <summary>
        /// Only checks the in-memory identity cache and never queries the database.
        /// </summary>
        public bool IsCached(Int32 iPK)
        {
            return GetCachedObject(iPK) != null;
        }

        private void CheckCacheAll()
        {
            if (CacheAll && EntityCache == null)
            {
                // Loads every non-deleted row once; ToDictionary throws if two loaded rows share a
                // Pk.
                EntityCache = this.NotDeleted().ToDictionary(o => o.Pk);
            }
        }

        public sealed override T FindEntityById(Int32 id, Boolean onlyCached = false)
        {
            // Ids of zero or below are treated as absent, so no lookup and no cache load happens.
            if (id < 1)
            {
                return null;
            }
            CheckCacheAll();
            return base.FindEntityById(id, onlyCached);
        }

        public override IReadOnlyCollection<T> FindEntitiesById(IEnumerable<Int32> ids, Boolean onlyCached = false)
        {
            CheckCacheAll();
            // Non-positive ids are dropped before the base lookup, so an input of {0, 3, -1} looks
            // up only 3.
            return base.FindEntitiesById(ids.Where(pk => pk > 0), onlyCached);
        }

        #endregion
        #region Bulk Inserts

        /// <summary>
        /// Counts queued entities, including any that have since received a Pk and will be skipped
        /// when the table is built.
        /// </summary>
        int IInternalUnisonTable.BulkInsertCount => BulkInsertEntities.Count;

        public void BulkInsertOnSubmit(IEnumerable<T> entities)
        {
            if (!entities.Any())
            {
                return;
            }
            // Only entities with Pk 0 (unsaved) are queued. The context is still notified even if
            // every entity was filtered out, and entities is enumerated twice.
            BulkInsertEntities.AddRange(entities.Where(e => e.Pk == 0));
            Context.NotifyBulkInsert<T>();
        }

        DataTable IInternalUnisonTable.GetBulkInsertTable()
        {
            if (!BulkInsertEntities.Any())
            {
                return null;
            }
            // Columns use the mapped row names of the non-DB-generated members, sorted by name, so
            // the column order is stable between calls.
            List<RowMapping<T>> rowMappings = GetBulkInsertRowMappings();
            DataTable table = new DataTable();
            foreach (var rowMapping in rowMappings)
            {
                // Nullable types are unwrapped because DataColumn does not accept Nullable<T> as a
                // column type; an int? member becomes an int column.
                table.Columns.Add(rowMapping.RowName, Nullable.GetUnderlyingType(rowMapping.MemberType) ?? rowMapping.MemberType);
            }
            // One buffer is reused for every row, which works because DataRowCollection.Add copies
            // the values into the new row.
            object[] values = new object[rowMappings.Count];
            foreach (var entity in BulkInsertEntities)
            {
                // An entity that was saved after being queued now has a Pk and is left out here,
                // so it is not inserted twice.
                if (entity.Pk != 0)
                {
                    continue;
                }
                for (int i = 0; i < rowMappings.Count; i++)
                {
                    values[i] = rowMappings[i].Getter(entity);
                }
                table.Rows.Add(values);
            }
            return table;
        }
        private List<RowMapping<T>> GetBulkInsertRowMappings()
        {
            return Context.GetRowMappings<T>().Where(m => !m.DBGenerated).OrderBy(m => m.RowName).ToList();
        }

        void IInternalUnisonTable.ClearBulkInserts()
        {
            BulkInsertEntities.Clear();
        }
        #endregion

        #region Sample

        /// <summary>
        /// Get a random entity from the database.
        /// </summary>
        public T RandomEntity()
        {
            var iSeed = new Random().Next();
            // The key ~(Pk & seed) & (Pk | seed) equals Pk XOR seed, so each seed gives a
            // different ordering. For example, Pk 5 (101) and seed 3 (011) give 110, which is 6.
            // The first non-deleted row in that order is returned, or null for an empty table.
            return this.Where(o => !o.IsDeleted).OrderBy(s => ~(s.Pk & iSeed) & (s.Pk | iSeed)).FirstOrDefault();
        }
        #endregion

        #region Entity Reference
        /// <summary>
        /// With a target, the search matches owner, target Pk, local type and table but ignores
        /// settingData. Without a target, it takes the first reference of that owner and type, so
        /// that reference can be deleted.
        /// </summary>
        public NodeReference SetNodeReference(Node ownerNode, T target, Int32 localType, String settingData = "")
        {
            NodeReference existingReference = null;
            if (target != null)
            {
                //Try to find a matching reference
                existingReference = GetNodeReferencer(ownerNode, target, localType, settingData);
            }
            else
            {
                //Try to find a matching reference when we don't know which one is being overwritten
                existingReference = GetNodeReferencer(ownerNode, localType);
            }
            return SetNodeReferenceCore(ownerNode, existingReference, target, localType, settingData);
        }

        /// <summary>
        /// The lookup ignores the target, so whatever reference of this owner and type exists is
        /// retargeted rather than a second one being added.
        /// </summary>
        public NodeReference SetNodeReferenceSingle(Node ownerNode, T target, Int32 localType, String settingData = "")
        {
            //Try to find a matching reference when we don't know which one is being overwritten
            NodeReference existingReference = GetNodeReferencer(ownerNode, localType);
            return SetNodeReferenceCore(ownerNode, existingReference, target, localType, settingData);
        }

        private NodeReference SetNodeReferenceCore(Node ownerNode, NodeReference existingReference, T target, Int32 localType, String settingData)
        {
            // When an existing reference is found and target is null, that reference is queued for
            // deletion and returned. When the existing one already points at the same Pk with the
            // same settings, it is returned unchanged.
            if (existingReference != null) //If there is an existing reference
            {
                //If it is being removed no need to look any further
                if (target == null)
                {
                    MainDB.NodeReferences.DeleteOnSubmit(existingReference);
                    return existingReference;
                }

                if (existingReference.ReferencePK == target.Pk
                    && existingReference.Settings == settingData)
                {
                    return existingReference;
                }
            }

            // No existing reference and no target means there is nothing to remove or create.
            if (target == null)
            {
                return null;
            }
            if (typeof(T) == typeof(Node))
            {
                throw new Exception("Node-to-Node should use NodeRelations!");
            }
            if (target.Pk == 0)
            {
                throw new Exception("Cannot add node references to unsubmitted objects");
            }
            // A new reference is queued for insert; an existing one is overwritten in place. For
            // example, retargeting from Pk 7 to Pk 9 updates ReferencePK on that same row.
            if (existingReference == null)
            {
                existingReference = new NodeReference();
                MainDB.NodeReferences.InsertOnSubmit(existingReference);
            }
            existingReference.OwnerNode = ownerNode;
            existingReference.LocalType = localType;
            existingReference.Settings = settingData;
            existingReference.ReferencePK = target.Pk;
            // The table name is recorded on the reference, which lets lookups tell apart
            // references to different tables that share the same Pk values.
            existingReference.ReferenceTable = TableName;
            return existingReference;
        }

        public T GetNodeReference(Node pOwnerNode, Int32 iLocalType, String strSettings = "")
        {

            NodeReference nr = GetNodeReferencer(pOwnerNode, iLocalType, strSettings);
            if (nr == null)
            {
                return null;
            }
            // Resolves through FindEntityById, so a stored ReferencePK of 0 or below yields null.
            return FindEntityById(nr.ReferencePK);
        }

        public IQueryable<T> GetNodeReferences(Node pOwnerNode)
        {
            String strTable = TableName;
            // While a batch is in progress, references deleted at or after the batch start version
            // still count, so entities unlinked during the batch remain visible.
            if (MainDB.IsInBatch)
            {
                return from r in MainDB.NodeReferences
                       join o in this on r.ReferencePK equals o.Pk
                       where r.ReferenceTable == strTable
                       && r.OwnerNode == pOwnerNode
                       && (!r.IsDeleted || r.Version >= MainDB.HistoryBatchStartVersion)
                       select o;
            }
            return from r in MainDB.NodeReferences
                   join o in this on r.ReferencePK equals o.Pk
                   where r.ReferenceTable == strTable
                   && r.OwnerNode == pOwnerNode
                   && !r.IsDeleted
                   select o;
        }

        public IQueryable<T> GetActiveNodeReferences(Node pOwnerNode, Int32 iLocalType, String strSettings = "", String tableName = "")
        {
            // An empty tableName falls back to this table's name; an empty strSettings drops the
            // settings filter altogether instead of matching empty settings.
            String strTable = String.IsNullOrEmpty(tableName) ? TableName : tableName;
            if (String.IsNullOrEmpty(strSettings))
            {
                return from r in MainDB.NodeReferences
                       join o in this on r.ReferencePK equals o.Pk
                       where r.ReferenceTable == strTable
                       && r.OwnerNode == pOwnerNode
                       && r.LocalType == iLocalType
                       && !r.IsDeleted
                       select o;
            }
            return from r in MainDB.NodeReferences
                   join o in this on r.ReferencePK equals o.Pk
                   where r.ReferenceTable == strTable
                   && r.OwnerNode == pOwnerNode
                   && r.LocalType == iLocalType
                   && r.Settings == strSettings
                   && !r.IsDeleted
                   select o;
        }

        public IQueryable<NodeReferenceItem<T>> GetNodeReferenceWithEntity(Node ownerNode, Int32 localType)
        {
            String tableName = TableName;
            var reffs = from r in MainDB.NodeReferences
                        join o in this on r.ReferencePK equals o.Pk
                        where r.ReferenceTable == tableName
                        && r.OwnerNode == ownerNode
                        && r.LocalType == localType
                        && !r.IsDeleted
                        select new { Reference = r, entity = o };
            // The anonymous projection is mapped to NodeReferenceItem in a second Select, so each
            // result pairs a reference with its joined entity.
            return reffs.Select(r => new NodeReferenceItem<T>() { Reference = r.Reference, Entity = r.entity });
        }

        public NodeReference GetNodeReferencer(Node pOwnerNode, Int32 iLocalType, String strSettings = "")
        {
            String strTableName = TableName;
            // An empty setting matches references with any settings. FirstOrDefault gives no
            // defined pick when several match.
            if (string.IsNullOrEmpty(strSettings))
            {
                return MainDB.NodeReferences.FirstOrDefault(nr => nr.OwnerNode == pOwnerNode
                && nr.LocalType == iLocalType
                && nr.ReferenceTable == strTableName
                && !nr.IsDeleted);
            }
            else
            {
                return MainDB.NodeReferences.FirstOrDefault(nr => nr.OwnerNode == pOwnerNode
                && nr.LocalType == iLocalType
                && nr.ReferenceTable == strTableName
                && nr.Settings == strSettings
                && !nr.IsDeleted);
            }
        }

        public NodeReference GetNodeReferencer(Node pOwnerNode, T pObject, Int32 iLocalType, String strSettings = "")
        {
            String strTableName = TableName;
            // The Pk lookup does not filter on strSettings; settings are applied only when pObject
            // is null.
            if (pObject != null)
            {
                return MainDB.NodeReferences.FirstOrDefault(nr => nr.OwnerNode == pOwnerNode
                && (nr.ReferencePK == pObject.Pk)
                && nr.LocalType == iLocalType
                && nr.ReferenceTable == strTableName
                && !nr.IsDeleted);
            }
            return GetNodeReferencer(pOwnerNode, iLocalType, strSettings);
        }

        public NodeReference RemoveNodeReference(Node pOwnerNode, Int32 iLocalType, String strSettings = "")
        {
            NodeReference nr = GetNodeReferencer(pOwnerNode, iLocalType, strSettings);
            if (nr != null)
            {
                // Deletion happens only on submit; the reference is returned so the caller can
                // inspect it, and null means nothing matched.
                MainDB.NodeReferences.DeleteOnSubmit(nr);
            }
            return nr;
        }

        public NodeReference RemoveNodeReference(Node pOwnerNode, T pObject, Int32 iLocalType, String strSettings = "")
        {
            NodeReference nr = null;
            if (pObject != null)
            {
                nr = GetNodeReferencer(pOwnerNode, pObject, iLocalType, strSettings);
            }
            else
            {
                nr = GetNodeReferencer(pOwnerNode, iLocalType, strSettings);
            }

            if (nr != null)
            {
                MainDB.NodeReferences.DeleteOnSubmit(nr);
            }
            return nr;
        }

        public IQueryable<NodeReference> GetNodeReferencers(Node pOwnerNode)
        {
            String strTableName = TableName;
            // Unlike the entity queries, these return the references themselves, with deleted ones
            // filtered by NotDeleted.
            return MainDB.NodeReferences.Where(r => r.OwnerNode == pOwnerNode && r.ReferenceTable == strTableName).NotDeleted();
        }

        public IQueryable<NodeReference> GetNodeReferencers(Node pOwnerNode, Int32 iLocalType)
        {
            String strTableName = TableName;
            return MainDB.NodeReferences.Where(r => r.OwnerNode == pOwnerNode && r.ReferenceTable == strTableName && r.LocalType == iLocalType).NotDeleted();
        }

        #endregion

        #region Element Cache

        public T GetFromElementCache(System.Guid cacheKey, Func<T> elementFactory, Func<T, Boolean> isValueValid = null)
        {
            // The Guid is keyed by its ToString form, so it shares an entry with a string caller
            // that uses the same text.
            return GetFromElementCache(cacheKey.ToString(), elementFactory, isValueValid);
        }
        public T GetFromElementCache(String cacheKey, Func<T> elementFactory, Func<T, Boolean> isValueValid = null)
        {
            if (ElementCache.TryGetValue(cacheKey, out T result))
            {
                // A cached value that fails validation falls through to the factory. If the
                // factory then returns null, the stale entry stays in the cache.
                if (isValueValid == null || isValueValid(result))
                {
                    return result;
                }
            }
            result = elementFactory();
            if (result == null)
            {
                return null;
            }
            // A factory result that fails validation is returned as null and not stored, so the
            // factory runs again on the next call.
            if (isValueValid == null || isValueValid(result))
            {
                ElementCache[cacheKey] = result;
                return result;
            }
            return null;
        }
        public Boolean IsElementCached(String cacheKey)
        {
            return ElementCache.ContainsKey(cacheKey);
        }

        public void SetInElementCache(Dictionary<String, T> elementsByKey)
        {
            foreach (var kv in elementsByKey)
            {
                // Existing keys are overwritten; entries added here are later returned as long as
                // they pass any validator given.
                ElementCache[kv.Key] = kv.Value;
            }
        }
        public IReadOnlyCollection<T> GetFromElementCollectionCache(System.Guid cacheKey, Func<IReadOnlyCollection<T>> elementFactory)
        {
            return GetFromElementCollectionCache(cacheKey.ToString(), elementFactory);
        }
        public IReadOnlyCollection<T> GetFromElementCollectionCache(String cacheKey, Func<IReadOnlyCollection<T>> elementFactory)
        {
            // Cached collections are returned without validation, even empty ones that were stored
            // through SetInElementCollectionCache.
            if (ElementCollectionCache.TryGetValue(cacheKey, out IReadOnlyCollection<T> result))
            {
                return result;
            }
            result = elementFactory();
            // Null or empty factory results are not cached, so the factory is called again each
            // time until it returns items; callers get an empty array, not null.
            if (result != null && result.Any())
            {
                ElementCollectionCache[cacheKey] = result;
                return result;
            }
            return Array.Empty<T>();
        }
        public Boolean IsElementCollectionCached(String cacheKey)
        {
            return ElementCollectionCache.ContainsKey(cacheKey);
        }

        public void SetInElementCollectionCache(Dictionary<String, IReadOnlyCollection<T>> elementsByKey)
        {
            foreach (var kv in elementsByKey)
            {
                ElementCollectionCache[kv.Key] = kv.Value;
            }
        }

        #endregion
    }
}
