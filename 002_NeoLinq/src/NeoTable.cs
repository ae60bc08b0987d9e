/*
 * Provides a typed table over one entity type. It serves LINQ queries through the context's
 * backend and tracks the state of each entity. An entity is attached into a per-table cache; its
 * first reported change stores a clone as its original. Deletes and inserts are queued in three
 * dictionaries keyed by EntityId: changed, deleted, and changed-then-deleted. The context drives
 * the batch through IInternalNeoTable: it reads the changed and deleted sets, then calls
 * CommitChanges or RejectChanges to clear them. Moving an entry between these dictionaries keeps
 * its original snapshot, so an undelete can restore it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;

namespace NeoLinq
{
    /// <summary>
    /// The INeoTable members cast IContextEntity arguments to TEntity, so passing another entity
    /// type throws InvalidCastException.
    /// </summary>
    public class NeoTable<TEntity> : NeoQuery<TEntity>, IQueryProvider, INeoTable, IInternalNeoTable where TEntity : class, IContextEntity
    {
        #region Constructors

        public NeoTable(NeoContext context)
            : base(context.Provider)
        {
            Context = context;
            // CreateCache is virtual and is called from the constructor, so an override runs
            // before any subclass constructor body.
            Cache = CreateCache();

            ChangedEntities = new Dictionary<int, ChangedObject>();

            DeletedEntities = new Dictionary<int, IContextEntity>();

            ChangedDeletedEntities = new Dictionary<int, ChangedObject>();
        }

        protected virtual ITableCache CreateCache()
        {
            return new StandardCache();
        } 

        #endregion

        #region Query

        internal override ConstantExpression GetTableExpression()
        {
            // The query root comes from the backend each time this is called; the query-thread
            // variant below uses QueryThreadBackend instead.
            return Expression.Constant(Context.Backend.GetTableQuery<TEntity>(this));
        }

        ConstantExpression IInternalNeoTable.GetTableExpression()
        {
            return GetTableExpression();
        }

        ConstantExpression IInternalNeoTable.GetQueryThreadTableExpression()
        {
            return Expression.Constant(Context.QueryThreadBackend.GetTableQuery<TEntity>(this));
        }

        /// <summary>
        /// Checks the cache first. On a miss, unless onlyCached is set, it builds the predicate o
        /// =&gt; o.P == id, where P is the backend's id property name, and returns the first match
        /// or null.
        /// </summary>
        public virtual TEntity FindEntityById(int id, bool onlyCached = false)
        {
            var entity = Cache.GetItem(id);
            if (entity == null && !onlyCached)
            {
                var param = Expression.Parameter(typeof(TEntity), "o");
                var predicate = Expression.Equal(Expression.Property(param, GetEntityIdPropertyName()), Expression.Constant(id));
                foreach (TEntity item in this.Where(Expression.Lambda<Func<TEntity, bool>>(predicate, param)))
                    return item;
                return null;
            }
            return (TEntity)entity;
        }

        /// <summary>
        /// Duplicate ids collapse through the HashSet. Cached entities come first in the result,
        /// followed by queried ones, so input order is not kept; ids that match nothing are simply
        /// absent.
        /// </summary>
        public virtual IReadOnlyCollection<TEntity> FindEntitiesById(IEnumerable<int> ids, bool onlyCached = false)
        {
            var idsHashSet = new HashSet<int>(ids);
            if (idsHashSet.Count == 0)
                return Array.Empty<TEntity>();

            var queryIds = new List<int>();
            var result = new List<TEntity>();
            foreach (var id in idsHashSet)
            {
                var entity = (TEntity)Cache.GetItem(id);
                if (entity != null)
                {
                    result.Add(entity);
                }
                else if (!onlyCached)
                {
                    queryIds.Add(id);
                }
            }

            if (queryIds.Any())
            {
                // Missing ids are split into groups of 500, so 1201 missing ids run three queries
                // with 500, 500 and 201 ids in their IN lists.
                foreach (var chunk in Chunk(queryIds, 500))
                {
                    var ids_csv = GetCSV(chunk);
                    var entities = Context.ExecuteSQLQuery<TEntity>($"SELECT * FROM {this.TableName} WHERE {GetEntityIdPropertyName()} IN ({ids_csv})");
                    result.AddRange(entities);
                }
            }
            return result;
        }

        /// <summary>
        /// The same list instance is yielded and then cleared, so each chunk must be consumed
        /// before the next iteration. GetCSV does this by joining the chunk immediately.
        /// </summary>
        private IEnumerable<List<T>> Chunk<T>(IEnumerable<T> source, int size)
        {
            var result = new List<T>(size);
            foreach (var item in source)
            {
                result.Add(item);
                if (result.Count >= size)
                {
                    yield return result;
                    result.Clear();
                }
            }
            if (result.Count > 0)
                yield return result;
        }

        string GetCSV<T>(IEnumerable<T> source)
        {
            return string.Join(",", source.Select(o=>o.ToString()));
        }

        IContextEntity INeoTable.FindEntityById(int id, bool onlyCached)
        {
            return FindEntityById(id, onlyCached);
        }

        private string _entityIdPropertyName;

        /// <summary>
        /// Cached once non-empty; a null or empty answer from the backend means it is asked again
        /// on the next call.
        /// </summary>
        private string GetEntityIdPropertyName()
        {
            if (string.IsNullOrEmpty(_entityIdPropertyName))
            {
                _entityIdPropertyName = Context.Backend.GetEntityIdName(typeof(TEntity));
            }
            return _entityIdPropertyName;
        }

        private string _fullTableTame;
        public string FullTableName
        {
            get
            {
                if (_fullTableTame == null)
                {
                    // The backend looks up the table name by the entity type's full name; a null
                    // or empty result throws.
                    _fullTableTame = Context.Backend.GetTableNameByEntityTypeName(typeof(TEntity).FullName);
                    if (string.IsNullOrEmpty(_fullTableTame))
                    {
                        throw new InvalidOperationException($"Can't find table name for type {typeof(TEntity).Name}");
                    }
                }
                return _fullTableTame;
            }
        }
        

        private string _tableName;
        public string TableName
        {
            get
            {
                if (_tableName == null)
                {
                    // Takes the last dot-separated segment, so "dbo.Orders" gives "Orders". This
                    // is the name used in the raw SQL of FindEntitiesById.
                    _tableName = FullTableName.Split('.').Last();
                }
                return _tableName;
            }
        }

        #endregion

        #region IQueryProvider

        /// <summary>
        /// Each IQueryProvider member forwards to the context's provider, so queries composed on
        /// the table run through the context rather than this object.
        /// </summary>
        IQueryable<TElement> IQueryProvider.CreateQuery<TElement>(System.Linq.Expressions.Expression expression)
        {
            return ((IQueryProvider)Context.Provider).CreateQuery<TElement>(expression);
        }

        IQueryable IQueryProvider.CreateQuery(System.Linq.Expressions.Expression expression)
        {
            return ((IQueryProvider)Context.Provider).CreateQuery(expression);
        }

        TResult IQueryProvider.Execute<TResult>(System.Linq.Expressions.Expression expression)
        {
            return ((IQueryProvider)Context.Provider).Execute<TResult>(expression);
        }

        object IQueryProvider.Execute(System.Linq.Expressions.Expression expression)
        {
            return ((IQueryProvider)Context.Provider).Execute(expression);
        } 

        #endregion

        public NeoContext Context
        {
            get;
            private set;
        }

        #region Entity

        ITableCache IInternalNeoTable.Cache
        {
            get { return Cache; }
        }

        protected ITableCache Cache
        {
            get;
            private set;
        }

        #region Attach/Detach

        /// <summary>
        /// Rejects entities with EntityId below 1, because those count as new and belong to
        /// InsertOnSubmit. In ReadOnlyWithoutAttach mode the entity's Context is left unset, and in
        /// a read-only context the entity is not cached. InitEntity and OnEntityAttached run in
        /// every case that passes the checks.
        /// </summary>
        public void Attach(TEntity entity)
        {
            Context.ThrowIfWrongState();

            if (entity == null)
                throw new ArgumentNullException("entity");

            if (entity.HaveContext && entity.Context != Context)
                throw new ArgumentException("Entity already attached to other context");

            if (entity.EntityId < 1)
                throw new ArgumentException("Entity is new");

            if (Context.Mode != ContextMode.ReadOnlyWithoutAttach)
                entity.Context = Context;

            if (!Context.ReadOnly)
                Cache.Add(entity);

            Context.InitEntity(entity);

            OnEntityAttached(entity);
        }

        void INeoTable.Attach(IContextEntity entity)
        {
            Attach((TEntity)entity);
        }

        public void Attach(TEntity entity, TEntity original)
        {
            if (entity == null)
                throw new ArgumentNullException("original");

            Attach(entity);

            // Dictionary.Add throws if a change record already exists for this EntityId.
            if (!Context.ReadOnly)
                ChangedEntities.Add(entity.EntityId, new ChangedObject(original, entity));
        }

        void INeoTable.Attach(IContextEntity entity, IContextEntity original)
        {
            Attach((TEntity)entity, (TEntity)original);
        }

        /// <summary>
        /// Attaches only entities that have no context; an entity bound to a different context
        /// throws. This is how AutoAttach mode lets edits and deletes adopt loose entities.
        /// </summary>
        private void AutoAttach(IContextEntity entity)
        {
            if (!entity.HaveContext)
            {
                Attach((TEntity)entity);
            }
            else if (entity.Context != Context)
            {
                throw new InvalidOperationException("Entity already attached to other context");
            }
        }

        protected virtual void OnEntityAttached(TEntity entity)
        {
        }

        /// <summary>
        /// An entity with no context is ignored without error. keepContext leaves entity.Context
        /// set while still dropping the entity from the cache and from all three tracking
        /// dictionaries; CommitChanges uses this for deleted entities.
        /// </summary>
        private void Detach(TEntity entity, bool keepContext)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");

            if (!entity.HaveContext)
                return;

            if (entity.Context != Context)
                throw new ArgumentException("Entity not attached to this context");

            Cache.Remove(entity);
            ChangedEntities.Remove(entity.EntityId);
            DeletedEntities.Remove(entity.EntityId);
            ChangedDeletedEntities.Remove(entity.EntityId);

            if (!keepContext)
            {
                entity.Context = null;
            }

            OnEntityDetached(entity);
        }

        public void Detach(TEntity entity)
        {
            Detach(entity, false);
        }

        void INeoTable.Detach(IContextEntity entity)
        {
            Detach((TEntity)entity);
        }

        protected virtual void OnEntityDetached(TEntity entity)
        {
        }

        void IInternalNeoTable.DetachAll()
        {
            // ToList snapshots the cache first, because each Detach removes an item from it.
            foreach (var item in Cache.ToList())
            {
                Detach((TEntity)item);
            }
        } 
        
        #endregion

        void IInternalNeoTable.ReportEntityPropertyChange(IContextEntity entity)
        {
            // IgnoreChanges is true while RefreshEntity copies values, so those writes are not
            // recorded as user edits.
            if (IgnoreChanges || Context.ReadOnly || entity.EntityId < 1)
                return;

            if (!entity.HaveContext && !Context.AutoAttach)
                return;

            Context.ThrowIfWrongState();

            AutoAttach(entity);

            // Only the first reported change stores a clone; later reports for the same id keep
            // that first snapshot as the original.
            if (ChangedEntities.ContainsKey(entity.EntityId))
                return;

            // An edit to an entity already queued for delete is recorded in
            // ChangedDeletedEntities, so undeleting it later through InsertOnSubmit brings the
            // record back.
            if (DeletedEntities.ContainsKey(entity.EntityId))
            {
                if (!ChangedDeletedEntities.ContainsKey(entity.EntityId))
                    ChangedDeletedEntities.Add(entity.EntityId, new ChangedObject(entity.Clone(false), entity));
            }
            else
            {
                ChangedEntities.Add(entity.EntityId, new ChangedObject(entity.Clone(false), entity));
            }
        }

        #endregion

        #region Delete

        public void DeleteOnSubmit(TEntity entity)
        {
            if (Context.ReadOnly)
                throw new InvalidOperationException("Readonly context");

            Context.ThrowIfWrongState();

            if (entity == null) throw new ArgumentNullException("entity");
            if (!entity.HaveContext && !Context.AutoAttach) throw new InvalidOperationException("Entity not attached to this context");

            // A pending insert is dropped from the insert queue and nothing else happens. An
            // EntityId of 0 that is not a pending insert is ignored.
            if (Context.RemoveInsertedEntity(entity))
                return;

            if (entity.EntityId == 0)
                return;

            AutoAttach(entity);

            // The change record moves to ChangedDeletedEntities rather than being discarded, so
            // InsertOnSubmit or ResetEntity can still restore or revert it.
            if (ChangedEntities.ContainsKey(entity.EntityId))
            {
                ChangedDeletedEntities.Add(entity.EntityId, ChangedEntities[entity.EntityId]);
            }
            ChangedEntities.Remove(entity.EntityId);

            if (!DeletedEntities.ContainsKey(entity.EntityId))
                DeletedEntities.Add(entity.EntityId, entity);
        }

        void INeoTable.DeleteOnSubmit(IContextEntity entity)
        {
            DeleteOnSubmit((TEntity)entity);
        }

        public void DeleteAllOnSubmit(IEnumerable<TEntity> entities)
        {
            if (entities == null) throw new ArgumentNullException("entities");

            foreach (TEntity item in entities)
                DeleteOnSubmit(item);
        }

        void INeoTable.DeleteAllOnSubmit(IEnumerable entities)          
        {
            if (entities == null) throw new ArgumentNullException("entities");

            foreach (TEntity item in entities) 
                DeleteOnSubmit(item);
        } 
        #endregion

        #region Insert

        public void InsertOnSubmit(TEntity entity)
        {
            Context.ThrowIfWrongState();

            // An entity already attached here with an id counts as an undelete: it leaves the
            // deleted set and its change record moves back to ChangedEntities. Anything else is
            // queued as a new insert and bound to this context.
            if (entity.HaveContext && entity.Context == Context && entity.EntityId != 0)
            {
                DeletedEntities.Remove(entity.EntityId);
                if (ChangedDeletedEntities.ContainsKey(entity.EntityId))
                {
                    ChangedEntities.Add(entity.EntityId, ChangedDeletedEntities[entity.EntityId]);
                }
                ChangedDeletedEntities.Remove(entity.EntityId);
            }
            else
            {
                Context.InsertEntity(entity);
                entity.Context = Context;
                Context.InitEntity(entity);
            }
        }

        void INeoTable.InsertOnSubmit(IContextEntity entity)
        {
            InsertOnSubmit((TEntity)entity);
        }

        public void InsertAllOnSubmit(IEnumerable<TEntity> entities)
        {
            if (entities == null) throw new ArgumentNullException("entities");

            foreach (TEntity item in entities)
                InsertOnSubmit(item);
        }

        void INeoTable.InsertAllOnSubmit(IEnumerable entities)
        {
            if (entities == null) throw new ArgumentNullException("entities");

            foreach (TEntity item in entities)
                InsertOnSubmit(item);
        } 

        #endregion

        IEnumerable<ChangedObject> IInternalNeoTable.GetChangedEntities()
        {
            return ChangedEntities.Values;
        }

        IEnumerable<IContextEntity> IInternalNeoTable.GetDeletedEntities()
        {
            return DeletedEntities.Values;
        }

        void IInternalNeoTable.CommitChanges()
        {
            if (Context.DetachOnDelete)
            {
                // The values are copied to a new list because Detach removes entries from
                // DeletedEntities. keepContext true keeps each deleted entity's Context reference.
                foreach (var item in new List<IContextEntity>(DeletedEntities.Values))
                    Detach((TEntity)item, true);
            }

            ChangedEntities.Clear();
            DeletedEntities.Clear();
            ChangedDeletedEntities.Clear();
        }

        void IInternalNeoTable.RejectChanges()
        {
            // Each change record is reverted by passing its original as the source, with
            // keepChanges false. Deleted entities without edits just leave the deleted set when
            // the dictionaries are cleared.
            foreach (var item in this.ChangedEntities.Values)
            {
                RefreshEntity((TEntity)item.OriginalEntity, (TEntity)item.CurrentEntity, false);
            }
            foreach (var item in this.ChangedDeletedEntities.Values)
            {
                RefreshEntity((TEntity)item.OriginalEntity, (TEntity)item.CurrentEntity, false);
            }

            this.ChangedEntities.Clear();
            this.DeletedEntities.Clear();
            this.ChangedDeletedEntities.Clear();
        }

        public void ResetEntity(TEntity entity)
        {
            Context.ThrowIfWrongState();

            if (Context.ReadOnly)
                throw new InvalidOperationException("Readonly context");

            if (entity == null) throw new ArgumentNullException("entity");

            // EntityId 0 means a pending insert, which is only removed from the context's insert
            // queue.
            if (entity.EntityId == 0)
            {
                Context.RemoveInsertedEntity(entity);
            }
            else
            {
                if (DeletedEntities.ContainsKey(entity.EntityId))
                {
                    DeletedEntities.Remove(entity.EntityId);
                }
                else if (ChangedEntities.ContainsKey(entity.EntityId))
                {
                    var original = ChangedEntities[entity.EntityId];
                    // The record is removed before RefreshEntity, so RefreshEntity finds no record
                    // and takes the keepChanges-false path.
                    ChangedEntities.Remove(entity.EntityId);
                    RefreshEntity((TEntity)original.OriginalEntity, (TEntity)original.CurrentEntity, false);
                }
            }

            // Checked for every id, including 0, so an entity that was both edited and deleted is
            // reverted after its delete is undone above.
            if (ChangedDeletedEntities.ContainsKey(entity.EntityId))
            {
                var original = ChangedDeletedEntities[entity.EntityId];
                ChangedDeletedEntities.Remove(entity.EntityId);
                RefreshEntity((TEntity)original.OriginalEntity, (TEntity)original.CurrentEntity, false);
            }
        }

        void INeoTable.ResetEntity(IContextEntity entity)
        {
            ResetEntity((TEntity)entity);
        }

        public List<TEntity> Refresh(IQueryable<TEntity> refreshQuery)
        {
            Context.ThrowIfWrongState();

            return refreshQuery.Refresh().ToList();
        }

        protected internal void RefreshEntity(TEntity source, TEntity destination, bool keepChanges)
        {
            if (Context.ReadOnly)
                throw new InvalidOperationException("Readonly context");

            // IgnoreChanges stays set for the whole copy, and finally clears it even if Refresh
            // throws, so later edits are tracked again.
            IgnoreChanges = true;
            try
            {
                ChangedObject original = null;
                ChangedEntities.TryGetValue(destination.EntityId, out original);
                if (original == null)
                    ChangedDeletedEntities.TryGetValue(destination.EntityId, out original);

                // With keepChanges and a tracked record, the stored original is passed as the
                // first argument; otherwise the destination itself is.
                if (keepChanges && original != null)
                {
                    destination.Refresh(original.OriginalEntity, source, false);
                }
                else
                {
                    destination.Refresh(destination, source, false);
                }

                // The new source becomes the record's original, so a later reject reverts to the
                // freshly loaded values rather than the older snapshot.
                if (original != null)
                    original.OriginalEntity = source;
            }
            finally
            {
                IgnoreChanges = false;
            }
        }

        void IInternalNeoTable.RefreshEntity(IContextEntity source, IContextEntity destination, bool keepChanges)
        {
            RefreshEntity((TEntity)source, (TEntity)destination, keepChanges);
        }

        private bool IgnoreChanges
        {
            get;
            set;
        }

        #region Internal fields

        private Dictionary<int, ChangedObject> ChangedEntities
        {
            get;
            set;
        }

        private Dictionary<int, IContextEntity> DeletedEntities
        {
            get;
            set;
        }

        private Dictionary<int, ChangedObject> ChangedDeletedEntities
        {
            get;
            set;
        }

        #endregion
    }

    /// <summary>
    /// Pairs the snapshot taken at the first change with the live entity that keeps receiving
    /// edits.
    /// </summary>
    public class ChangedObject
    {
        public IContextEntity OriginalEntity;
        public IContextEntity CurrentEntity;

        public ChangedObject(IContextEntity original, IContextEntity current)
        {
            OriginalEntity = original;
            CurrentEntity = current;
        }
    }
}
