/*
 * Tracks entities for one data backend: it creates a NeoTable per entity type on first use and
 * sends query results through that table's cache, so an entity loaded again comes back as the
 * instance already tracked. It gathers pending inserts here, plus each table's changed and deleted
 * entities, for SubmitChanges, which runs validation hooks around one backend commit and then
 * attaches the inserts and commits every table. Nearly every entry point first calls
 * ThrowIfWrongState, which rejects use after disposal and, once the context is locked to a thread,
 * use from any other thread except the optional query thread. That query thread drains a bounded
 * blocking queue of work items, runs each query on its own backend and completes the item's task
 * source. As an IQueryService it runs XML-described queries against itself and returns results
 * serialized with DataContractSerializer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Reflection;
using System.IO;
using System.Threading;
using NeoLinq.Backends;
using NeoLinq.ExpressionSerialization;
using System.Xml.Linq;
using System.Xml;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;

namespace NeoLinq
{
	public class NeoContext : IDisposable, IQueryService
	{
		/// <summary>
		/// Pause in milliseconds on the query thread after its inner take loop ends, before the
		/// outer loop checks Running again.
		/// </summary>
		const int LoopSleepMS = 250;

		// The backend does all the work
		protected internal IDataBackend Backend { get; private set; }
		/// <summary>
		/// Created in the constructor and bound to this context; Dispose clears it.
		/// </summary>
		protected internal NeoQueryProvider Provider { get; private set; }
		/// <summary>
		/// Virtual switch, true by default, that derived contexts can override.
		/// </summary>
		protected internal virtual bool DetachOnDelete { get { return true; } }

		/// <summary>
		/// Filled lazily by GetTable; SubmitChanges, RejectChanges and the count methods go only
		/// through tables created so far.
		/// </summary>
		Dictionary<Type, IInternalNeoTable> Tables { get; set; }
		/// <summary>
		/// Second index to the same table objects, keyed by full table name; TryGetTable adds an
		/// entry only after resolving the name successfully.
		/// </summary>
		Dictionary<string, IInternalNeoTable> TableNames { get; set; }

		// The items to insert when SubmitChanges is called
		HashSet<IContextEntity> InsertedEntitiesHashSet { get; set; }
		/// <summary>
		/// Kept in step with InsertedEntitiesHashSet: the set gives InsertEntity its quick
		/// duplicate check, and the list keeps insertion order for the commit.
		/// </summary>
		List<IContextEntity> InsertedEntities { get; set; }

		// If this is not null then accessing this context from another thread
		// will cause an exception
		public int? LockedThreadId { get; private set; }
		public string LockedThreadName { get; private set; }

		/// <summary>
		/// No handler list is kept here; subscriptions are added to and removed from the backend's
		/// own event.
		/// </summary>
		public event Action<string> InfoMessage
		{
			add { Backend.InfoMessage += value; }
			remove { Backend.InfoMessage -= value; }
		}

		public ContextMode Mode { get; set; }
		/// <summary>
		/// A view over Mode: any mode other than RW counts as read only. Setting false selects RW
		/// and setting true selects ContextMode.ReadOnly, so ReadOnlyWithoutAttach can only be
		/// chosen through Mode.
		/// </summary>
		public bool ReadOnly
		{
			get { return Mode != ContextMode.RW; }
			set { if (value) Mode = ContextMode.ReadOnly; else Mode = ContextMode.RW; }
		}

		public bool Disposed { get; private set; }
		public bool AutoAttach { get; set; }

		public NeoContext(IDataBackend backend)
		{
			if (backend == null)
				throw new ArgumentNullException("backend");

			InsertedEntities = new List<IContextEntity>();
			InsertedEntitiesHashSet = new HashSet<IContextEntity>();
			Tables = new Dictionary<Type, IInternalNeoTable>();
			TableNames = new Dictionary<string, IInternalNeoTable>();
			Provider = new NeoQueryProvider(this);
			Backend = backend;
		}

		/// <summary>
		/// Builds NeoTable&lt;entityType&gt; by reflection, passing this context to its
		/// constructor; a TargetInvocationException is unwrapped so callers get the exception the
		/// table constructor threw.
		/// </summary>
		protected virtual INeoTable CreateTable(Type entityType)
		{
			try
			{
				return (INeoTable)Activator.CreateInstance(typeof(NeoTable<>).MakeGenericType(entityType), this);
			}
			catch (TargetInvocationException tex)
			{
				throw tex.InnerException;
			}
		}

		/// <summary>
		/// Repeated calls with the same type return the same table instance; a type is checked for
		/// IContextEntity only when its table is first created.
		/// </summary>
		public INeoTable GetTable(Type entityType)
		{
			ThrowIfWrongState();
			IInternalNeoTable table = null;
			Tables.TryGetValue(entityType, out table);
			if (table == null)
			{
				if (!(typeof(IContextEntity).IsAssignableFrom(entityType)))
					throw new InvalidOperationException(entityType.Name + " doesn't implement the IContextEntity interface");
				table = (IInternalNeoTable)CreateTable(entityType);
				Tables.Add(entityType, table);
			}
			return table;
		}

		public NeoTable<TEntity> GetTable<TEntity>() where TEntity: class, IContextEntity
		{
			return (NeoTable<TEntity>)GetTable(typeof(TEntity));
		}

		/// <summary>
		/// Returns null, not an exception, when the backend knows no entity type for the name or
		/// the assembly lacks that type. Only successful lookups are cached by name, so an unknown
		/// name is asked of the backend again on each call.
		/// </summary>
		public INeoTable TryGetTable(string fullTableName, Assembly typeAssembly)
		{
			ThrowIfWrongState();
			IInternalNeoTable table = null;
			TableNames.TryGetValue(fullTableName, out table);
			if (table == null)
			{
				string entityTypeName = Backend.GetEntityTypeNameByTableName(fullTableName);
				if (String.IsNullOrEmpty(entityTypeName))
					return null;
				Type entityType = typeAssembly.GetType(entityTypeName);
				if (entityType == null)
					return null;
				table = (IInternalNeoTable)GetTable(entityType);
				TableNames.Add(fullTableName, table);
			}
			
			return table;
		}

		public INeoTable GetTable(string fullTableName, Assembly typeAssembly)
		{
			INeoTable result = this.TryGetTable(fullTableName, typeAssembly);
			if (result == null)
				throw new ArgumentException("Unknown tablename");
			return result;
		}

		/// <summary>
		/// Strings and arrays are excluded even though both are IEnumerable. For example a
		/// List&lt;T&gt; result counts as enumerable, while an int[] or a string is handed to
		/// GetCachedObject as one object.
		/// </summary>
		internal static bool IsEnumerableType(Type type)
		{
			if ((typeof(System.Collections.IEnumerable).IsAssignableFrom(type)) &&
				(!type.IsArray) &&
				(type != typeof(string)))
				return true;
			return false;
		}

		internal object ExecuteBackend(Expression expression, QueryCacheMode refresh)
		{
			ThrowIfWrongState();
			return HandleExecuteResult(Backend.Execute(expression), refresh);
		}

		/// <summary>
		/// Null passes through; an enumerable becomes a lazily mapped sequence; anything else goes
		/// through GetCachedObject as one value.
		/// </summary>
		internal object HandleExecuteResult(object result, QueryCacheMode refresh)
		{
			if (result == null)
				return result;
			if (IsEnumerableType(result.GetType()))
				return GetCachedEnumerable((System.Collections.IEnumerable)result, refresh);
			return GetCachedObject(result, refresh);
		}

		internal IEnumerable<T> ExecuteEnumerableBackend<T>(Expression expression, QueryCacheMode refresh)
		{
			return GetCachedEnumerable<T>((IEnumerable<T>)Backend.Execute(expression), refresh);
		}

		/// <summary>
		/// As an iterator, nothing runs until enumeration starts; then the whole source is read
		/// with ToList before the first item is mapped, and each new enumeration reads the source
		/// again.
		/// </summary>
		internal IEnumerable<T> GetCachedEnumerable<T>(IEnumerable<T> enumerable, QueryCacheMode refresh)
		{
			List<T> result = enumerable.ToList();
			foreach (var item in result)
				yield return (T)GetCachedObject(item, refresh);
		}

		/// <summary>
		/// Non-generic twin of the method above; it buffers every item before mapping the first.
		/// </summary>
		System.Collections.IEnumerable GetCachedEnumerable(System.Collections.IEnumerable enumerable, QueryCacheMode refresh)
		{
			List<object> result = new List<object>();
			foreach (var item in enumerable)
				result.Add(item);
			foreach (var item in result)
				yield return GetCachedObject(item, refresh);
		}

		/// <summary>
		/// Only ContextEntity instances are initialized, and only once, guarded by Initialized.
		/// </summary>
		internal void InitEntity(IContextEntity entity)
		{
			ContextEntity ce = entity as ContextEntity;
			if ((ce != null) && (!ce.Initialized))
				ce.InitializeEntity();
		}

		/// <summary>
		/// An already initialized ContextEntity returns at once, so attaching or setting Context
		/// happens at most once for it. With attach true the entity is attached to its table;
		/// otherwise it only gets this context as Context, except in ReadOnlyWithoutAttach mode.
		/// </summary>
		void SetupEntity(IContextEntity entity, bool attach)
		{
			ContextEntity ce = entity as ContextEntity;
			if ((ce != null) && (ce.Initialized))
				return;

			InitEntity(entity);

			if (attach)
				((INeoTable)GetTable(entity.GetType())).Attach(entity);
			else if (Mode != ContextMode.ReadOnlyWithoutAttach)
			{
				entity.Context = this;
			}
		}

		/// <summary>
		/// Yields nothing for non-class types. For each readable public property it reports whether
		/// the property type implements IContextEntity, or else whether it is a generic type whose
		/// definition is assignable to IEnumerable and whose first type argument implements
		/// IContextEntity.
		/// </summary>
		static IEnumerable<(PropertyInfo PI, bool IsEntityInterface, bool IsEnumerableOfEntityInterface)> FindPropertyInfo(Type type)
		{
			Type interfaceType = typeof(IContextEntity);
			Type enumerableType = typeof(System.Collections.IEnumerable);
			if (!type.IsClass)
				yield break;
			foreach (var pi in type.GetProperties())
			{
				if (pi.CanRead)
				{
					bool isEntityInterface = false;
					bool isEnumerableOfEntityInterface = false;
					if (interfaceType.IsAssignableFrom(pi.PropertyType))
						isEntityInterface = true;
					else if (pi.PropertyType.IsGenericType &&
							 enumerableType.IsAssignableFrom(pi.PropertyType.GetGenericTypeDefinition()) &&
							 interfaceType.IsAssignableFrom(pi.PropertyType.GetGenericArguments()[0]))
						isEnumerableOfEntityInterface = true;

					yield return (pi, isEntityInterface, isEnumerableOfEntityInterface);
				}
			}
		}

		/// <summary>
		/// Shared by every context in the process and keyed by type; GetOrAdd may run the factory
		/// more than once under contention but stores a single list per type.
		/// </summary>
		static ConcurrentDictionary<Type, List<(PropertyInfo PI, bool IsEntityInterface, bool IsEnumerableOfEntityInterface)>> PropertyInfoCache { get; } = new ConcurrentDictionary<Type, List<(PropertyInfo PI, bool IsEntityInterface, bool IsEnumerableOfEntityInterface)>>();

		static List<(PropertyInfo PI, bool IsEntityInterface, bool IsEnumerableOfEntityInterface)> GetPropertyInfos(Type type)
		{
			return PropertyInfoCache.GetOrAdd(type, t => FindPropertyInfo(t).ToList());
		}

		/// <summary>
		/// An entity in a read-only context or with WithoutCache is only set up, and attached
		/// unless the mode is WithoutCache. Otherwise the table cache is searched by EntityId: on a
		/// miss the new object is attached and returned; on a hit the cached instance is returned,
		/// first refreshed from the new one under RefreshCache. Any other object, such as a
		/// projection, has its entity properties mapped instead.
		/// </summary>
		object GetCachedObject(object entity, QueryCacheMode cacheMode)
		{
			ThrowIfWrongState();
			if (entity == null)
				return null;
			if (entity is IContextEntity contextEntity)
			{
				if (ReadOnly || (cacheMode == QueryCacheMode.WithoutCache))
				{
					SetupEntity(contextEntity, cacheMode != QueryCacheMode.WithoutCache);
					return entity;
				}

				IInternalNeoTable table = (IInternalNeoTable)GetTable(entity.GetType());
				IContextEntity cachedEntity = table.Cache.GetItem(contextEntity.EntityId);
				if (cachedEntity == null)
				{
					SetupEntity(contextEntity, true);
					return entity;
				}

				if (cacheMode == QueryCacheMode.RefreshCache)
					table.RefreshEntity(contextEntity, cachedEntity, true);

				return cachedEntity;
			}

			foreach (var property in GetPropertyInfos(entity.GetType()))
			{
				if (property.IsEntityInterface)
				{
					object ov = property.PI.GetValue(entity, null);
					if (ov != null)
					{
						// Skips related entities that are already initialized, so they are neither
						// replaced nor set up again.
						if (!((ov is ContextEntity) && ((ContextEntity)ov).Initialized))
						{
							// The recursive call may return a different, cached instance, which
							// replaces the property value when the property is writable.
							object v = GetCachedObject(ov, cacheMode);
							if (property.PI.CanWrite)
								property.PI.SetValue(entity, v, null);
							else
								SetupEntity((IContextEntity)ov, false);
						}
					}
				}
				else if (property.IsEnumerableOfEntityInterface)
				{
					// Items of an entity collection are set up without attaching and are not
					// swapped for cached copies.
					System.Collections.IEnumerable oev = (System.Collections.IEnumerable)property.PI.GetValue(entity, null);
					if (oev != null)
						foreach (var o in oev)
							SetupEntity((IContextEntity)o, false);
				}
			}

			return entity;
		}

		/// <summary>
		/// This and the next three wrappers check state and pass the call straight to the backend;
		/// their results do not go through the entity cache.
		/// </summary>
		protected internal virtual object ExecuteMethodCall(MethodInfo methodInfo, params object[] parameters)
		{
			ThrowIfWrongState();
			return Backend.ExecuteMethodCall(methodInfo, parameters);
		}

		protected internal virtual T ExecuteMethodCallScalar<T>(MethodInfo methodInfo, params object[] parameters)
		{
			ThrowIfWrongState();
			return Backend.ExecuteMethodCallScalar<T>(methodInfo, parameters);
		}

		protected internal virtual IEnumerable<T> ExecuteMethodCallEnumerable<T>(MethodInfo methodInfo, params object[] parameters)
		{
			ThrowIfWrongState();
			return Backend.ExecuteMethodCallEnumerable<T>(methodInfo, parameters);
		}

		protected internal virtual IQueryable<T> CreateMethodCallQuery<T>(MethodInfo methodInfo, params object[] parameters)
		{
			ThrowIfWrongState();
			return Backend.CreateMethodCallQuery<T>(methodInfo, parameters);
		}

		/// <summary>
		/// Creates the table for the entity's runtime type if it is not in use yet, then forwards
		/// the change report to it.
		/// </summary>
		internal void ReportEntityPropertyChange(IContextEntity entity)
		{
			if (entity == null)
				throw new ArgumentNullException("entity");

			((IInternalNeoTable)GetTable(entity.GetType())).ReportEntityPropertyChange(entity);
		}

		/// <summary>
		/// The insert list is copied, so the returned snapshot does not follow later changes to
		/// InsertedEntities; changed and deleted entities come from every table created so far.
		/// </summary>
		protected void GetPendingSubmitObjects(out IEnumerable<IContextEntity> insertedEntities,
											   out IEnumerable<ChangedObject> changedEntities,
											   out IEnumerable<IContextEntity> deletedEntities)
		{
			List<IContextEntity> insert = new List<IContextEntity>(InsertedEntities);
			List<ChangedObject> changed = new List<ChangedObject>();
			List<IContextEntity> deleted = new List<IContextEntity>();

			foreach (IInternalNeoTable table in Tables.Values)
			{
				changed.AddRange(table.GetChangedEntities());
				deleted.AddRange(table.GetDeletedEntities());
			}

			insertedEntities = insert;
			changedEntities = changed;
			deletedEntities = deleted;
		}


		public void SubmitChanges()
		{
			SubmitChanges(true);
		}

		/// <summary>
		/// Order: snapshot, BeforeInsert, BeforeUpdate, backend commit, AfterInsert, AfterUpdate,
		/// OnSubmit. An exception at any of these steps, including one thrown by a hook, rejects
		/// all pending changes when resetEntitiesOnFailure is true and is then rethrown. Deleted
		/// entities get no hooks.
		/// </summary>
		public void SubmitChanges(bool resetEntitiesOnFailure)
		{
			ThrowIfWrongState();
			if (ReadOnly)
				throw new InvalidOperationException("Readonly context");

			IEnumerable<IContextEntity> items;
			IEnumerable<ChangedObject> changedItems;
			IEnumerable<IContextEntity> deletedItems;
			GetPendingSubmitObjects(out items, out changedItems, out deletedItems);

			try
			{
				foreach (var item in items)
					if (item is IValidateEntity)
						(item as IValidateEntity).BeforeInsert();

				foreach (var item in changedItems)
					if (item.CurrentEntity is IValidateEntity)
						(item.CurrentEntity as IValidateEntity).BeforeUpdate();

				SubmitEntities(items, changedItems, deletedItems);

				foreach (var item in items)
					if (item is IValidateEntity)
						(item as IValidateEntity).AfterInsert();

				foreach (var item in changedItems)
					if (item.CurrentEntity is IValidateEntity)
						(item.CurrentEntity as IValidateEntity).AfterUpdate();

				OnSubmit();
			}
			catch
			{
				if (resetEntitiesOnFailure)
					RejectChanges();
				
				throw;
			}

			// Inserted entities are attached to their tables only after the commit and every hook
			// have succeeded.
			foreach (var item in InsertedEntities)
				GetTable(item.GetType()).Attach(item);

			ClearInsertList();
			
			// Tables commit their tracked state only after the insert list has been cleared.
			foreach (IInternalNeoTable table in Tables.Values)
				table.CommitChanges();
		}

		/// <summary>
		/// Both collections are cleared together so that they stay in step.
		/// </summary>
		void ClearInsertList()
		{
			InsertedEntities.Clear();
			InsertedEntitiesHashSet.Clear();
		}

		/// <summary>
		/// Virtual point of submission; by default the three sets go to the backend in one
		/// CommitEntities call.
		/// </summary>
		protected virtual void SubmitEntities(IEnumerable<IContextEntity> insertedEntities, IEnumerable<ChangedObject> changedEntities, IEnumerable<IContextEntity> deletedEntities)
		{
			Backend.CommitEntities(insertedEntities, changedEntities, deletedEntities);
		}

		protected virtual void OnSubmit()
		{
		}

		protected virtual void OnRejectChanges()
		{
		}

		/// <summary>
		/// Clears pending inserts, makes each created table reject its changes, then calls the
		/// OnRejectChanges hook.
		/// </summary>
		public void RejectChanges()
		{
			ThrowIfWrongState();
			if (ReadOnly)
				throw new InvalidOperationException("Readonly context");

			ClearInsertList();
			foreach (IInternalNeoTable table in Tables.Values)
				table.RejectChanges();
			OnRejectChanges();
		}

		public virtual int GetInsertedEntitiesCount()
		{
			ThrowIfWrongState();
			return InsertedEntities.Count;
		}

		/// <summary>
		/// Recomputed on every call by enumerating each table's deleted entities;
		/// GetChangedEntitiesCount works the same way.
		/// </summary>
		public virtual int GetDeletedEntitiesCount()
		{
			ThrowIfWrongState();
			int result = 0;
			foreach (IInternalNeoTable table in Tables.Values)
				result += table.GetDeletedEntities().Count();
			return result;
		}

		public virtual int GetChangedEntitiesCount()
		{
			ThrowIfWrongState();
			int result = 0;
			foreach (IInternalNeoTable table in Tables.Values)
				result += table.GetChangedEntities().Count();
			return result;
		}

		#region IDisposable

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// A second call returns at once. With disposing, ThrowIfWrongState runs first, so
		/// disposing from a thread the context is not locked to throws before anything is released.
		/// It then stops the query thread, detaches all tables, clears Context on pending inserts
		/// and disposes the backend; Disposed is set last.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (Disposed)
				return;

			if (disposing)
			{
				ThrowIfWrongState();

				StopQueryThread();

				foreach (IInternalNeoTable table in Tables.Values)
					table.DetachAll();
				foreach (var item in InsertedEntities)
					item.Context = null;
				InsertedEntities.Clear();
				InsertedEntitiesHashSet.Clear();
				if (Backend != null)
				{
					Backend.Dispose();
					Backend = null;
				}
			}
			Provider = null;
			Tables = null;
			Disposed = true;
		}

		#endregion

		/// <summary>
		/// The new context's backend is a ContextBackend that wraps this context; read-only
		/// contexts refuse to create one.
		/// </summary>
		public NeoContext CreateSlaveContext()
		{
			ThrowIfWrongState();
			if (ReadOnly)
				throw new InvalidOperationException("Readonly context");
			return new NeoContext(new ContextBackend(this));

		}

		public int ExecuteCommand(string command, params object[] parameters)
		{
			ThrowIfWrongState();
			return Backend.ExecuteSQL(command, parameters);
		}

		/// <summary>
		/// Splits the script at lines that hold only GO (after trimming, case-insensitive). For
		/// "create table A", "GO", "insert ..." two commands run; empty batches are skipped, and a
		/// final batch with no GO after it still runs. AppendLine keeps each batch's line breaks.
		/// </summary>
		public void ExecuteScript(string sqlScript)
		{
			ThrowIfWrongState();
			using (var reader = new StringReader(sqlScript))
			{
				StringBuilder command = new StringBuilder();
				string s = reader.ReadLine();
				while (s != null)
				{
					if (s.Trim().Equals("GO", StringComparison.InvariantCultureIgnoreCase))
					{
						if (command.Length > 0)
							ExecuteCommand(command.ToString());
						command.Clear();
					}
					else
						command.AppendLine(s);
					s = reader.ReadLine();
				}
				if (command.Length > 0)
					ExecuteCommand(command.ToString());
			}
		}

		/// <summary>
		/// With cached false the backend sequence is returned as it comes, so its entities are
		/// neither set up nor matched to the cache.
		/// </summary>
		public IEnumerable<TResult> ExecuteSQLQuery<TResult>(string query, bool cached, params object[] parameters)
		{
			ThrowIfWrongState();
			if (cached)
				return GetCachedEnumerable<TResult>(Backend.ExecuteSQLEnumerable<TResult>(query, parameters), QueryCacheMode.WithCache);
			else
				return Backend.ExecuteSQLEnumerable<TResult>(query, parameters);
		}

		public IEnumerable<TResult> ExecuteSQLQuery<TResult>(string query, params object[] parameters)
		{
			ThrowIfWrongState();
			return ExecuteSQLQuery<TResult>(query, true, parameters);
		}

		public NeoTransactionScope CreateTransactionScope(TimeSpan timeout)
		{
			ThrowIfWrongState();
			return Backend.CreateTransactionScope(this, timeout);
		}

		public NeoTransactionScope CreateTransactionScope()
		{
			ThrowIfWrongState();
			return Backend.CreateTransactionScope(this);
		}

		public void PerformInTransaction(Action action, TimeSpan timeout)
		{
			ThrowIfWrongState();
			Backend.PerformInTransaction(this, action, timeout);
		}

		public void PerformInTransaction(Action action)
		{
			ThrowIfWrongState();
			Backend.PerformInTransaction(this, action);
		}

		/// <summary>
		/// Rules: the context is writable, the entity is not null and has EntityId 0. An entity
		/// already queued is ignored, and the duplicate check comes before the context check. An
		/// entity that has a context other than this one is rejected.
		/// </summary>
		internal void InsertEntity(IContextEntity entity)
		{
			if (ReadOnly)
				throw new InvalidOperationException("Readonly context");
			if (entity == null)
				throw new ArgumentNullException("entity");
			if (entity.EntityId != 0)
				throw new ArgumentException("Entity is not new");
			if (InsertedEntitiesHashSet.Contains(entity))
				return; // Already added;
			if (entity.HaveContext && (entity.Context != this))
				throw new ArgumentException("Entity already attached to context");
			AddToInsertList(entity);
		}

		/// <summary>
		/// Returns whether the entity was in the insert list.
		/// </summary>
		internal bool RemoveInsertedEntity(IContextEntity entity)
		{
			if (ReadOnly)
				throw new InvalidOperationException("Readonly context");
			return RemoveFromInsertList(entity);
		}

		void AddToInsertList(IContextEntity entity)
		{
			InsertedEntities.Add(entity);
			InsertedEntitiesHashSet.Add(entity);
		}

		bool RemoveFromInsertList(IContextEntity entity)
		{
			InsertedEntitiesHashSet.Remove(entity);
			return InsertedEntities.Remove(entity);
		}

		/// <summary>
		/// True only once GetTable has created a table for the type; this check never creates one.
		/// </summary>
		public bool IsTableUsed(Type entityType)
		{
			return Tables.ContainsKey(entityType);
		}

		public bool IsTableUsed<TEntity>() where TEntity : class, IContextEntity
		{
			return IsTableUsed(typeof(TEntity));
		}

		/// <summary>
		/// Locks to the calling thread when none is given; only the thread's id and name are
		/// stored.
		/// </summary>
		public void LockToThread(Thread thread = null)
		{
			if (thread == null)
				thread = Thread.CurrentThread;
			LockToThread(thread.ManagedThreadId, thread.Name);
		}

		public void LockToThread(int threadId, string threadName)
		{
			LockedThreadId = threadId;
			LockedThreadName = threadName;
		}

		/// <summary>
		/// The name is reset to an empty string, not null.
		/// </summary>
		public void RemoveThreadLock()
		{
			LockedThreadId = null;
			LockedThreadName = String.Empty;
		}

		/// <summary>
		/// The disposed check comes first. An unlocked context accepts every thread, and the query
		/// thread is always let through so background work can use the context. Example: locked to
		/// thread 7, a call from thread 12 throws naming both threads.
		/// </summary>
		internal void ThrowIfWrongState()
		{
			if (Disposed)
				throw new ObjectDisposedException(this.GetType().Name);
			if (!LockedThreadId.HasValue)
				return;
			var currentThread = Thread.CurrentThread;
			if ((QueryThread != null) && (QueryThread.ManagedThreadId == currentThread.ManagedThreadId))
				return;
			if (currentThread.ManagedThreadId != LockedThreadId)
				throw new InvalidOperationException(
					String.Format("Context access from thread {0} ('{1}') not allowed. Context locked to thread {2} ('{3}').",
						currentThread.ManagedThreadId, currentThread.Name, LockedThreadId.Value, LockedThreadName));
		}
		
		/// <summary>
		/// Holds a lambda that is compiled lazily by the backend of the first context that runs it;
		/// that compiled object is then reused on later runs. Each Invoke overload passes the
		/// context first among the arguments, and results go through HandleExecuteResult with
		/// WithCache.
		/// </summary>
		class CompiledQuery
		{
			public CompiledQuery(LambdaExpression query)
			{
				Query = query;
			}

			public LambdaExpression Query { get; set; }
			public object Compiled { get; set; }

			internal TResult Invoke<TArg0, TResult>(TArg0 arg0) where TArg0 : NeoContext
			{
				return ((TResult)Execute(arg0, new object[]{arg0}));
			}

			internal TResult Invoke<TArg0, TArg1, TResult>(TArg0 arg0, TArg1 arg1) where TArg0 : NeoContext
			{
				return ((TResult)Execute(arg0, new object[] { arg0, arg1 }));
			}

			internal TResult Invoke<TArg0, TArg1, TArg2, TResult>(TArg0 arg0, TArg1 arg1, TArg2 arg2) where TArg0 : NeoContext
			{
				return ((TResult)Execute(arg0, new object[] { arg0, arg1, arg2 }));
			}

			internal TResult Invoke<TArg0, TArg1, TArg2, TArg3, TResult>(TArg0 arg0, TArg1 arg1, TArg2 arg2, TArg3 arg3) where TArg0 : NeoContext
			{
				return ((TResult)Execute(arg0, new object[] { arg0, arg1, arg2, arg3 }));
			}

			private object Execute(NeoContext context, object[] args)
			{
				if (Compiled == null)
					Compiled = context.Backend.CompileQuery(Query);
				return context.HandleExecuteResult(context.Backend.ExecuteCompiledQuery(Compiled, args), QueryCacheMode.WithCache);
			}
		}
		
		/// <summary>
		/// Serializes with DataContractSerializer for the runtime type into an XML string; null
		/// gives null.
		/// </summary>
		string SerializeEntity(object entity)
		{
			if (entity == null)
				return null;
			StringBuilder sb = new StringBuilder(2000);
			using (var writer = XmlWriter.Create(sb))
			{
				var serializer = new DataContractSerializer(entity.GetType());
				serializer.WriteObject(writer, entity);
			}
			return sb.ToString();
		}

		object IQueryService.ExecuteQuery(XElement xml)
		{
			var result = QuerySerializer.DeserializeScalarQuery(this, xml);
			return SerializeEntity(result);
		}
		/// <summary>
		/// The deserialized result is treated as an IEnumerable and each item is serialized on its
		/// own, giving a List&lt;string&gt;.
		/// </summary>
		object IQueryService.ExecuteEnumerableQuery(XElement xml)
		{
			var result = QuerySerializer.DeserializeScalarQuery(this, xml);

			List<string> res = new List<string>();
			foreach (var item in (System.Collections.IEnumerable)result)
				res.Add(SerializeEntity(item));
			return res;
		}

		void IQueryService.CommitEntities(IEnumerable<IContextEntity> insertedEntities, IEnumerable<ChangedObject> changedEntities, IEnumerable<IContextEntity> deletedEntities)
		{
			throw new NotImplementedException();
		}

		string IQueryService.GetEntityTypeNameByTableName(string tableName)
		{
			throw new NotImplementedException();
		}

		string IQueryService.GetTableNameByEntityTypeName(string typeName)
		{
			throw new NotImplementedException();
		}

		string IQueryService.GetEntityIdName(string entityTypeName)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Separate backend used only by the query thread, so background queries never go through
		/// Backend.
		/// </summary>
		internal IDataBackend QueryThreadBackend { get; set; }
		/// <summary>
		/// Bounded to 100, so Add blocks while 100 items are waiting.
		/// </summary>
		BlockingCollection<QueryThreadWorkItem> PendingWorkItems { get; set; }
		Thread QueryThread { get; set; }
		bool QueryThreadQuitFlag { get; set; }

		/// <summary>
		/// Does nothing when a query thread already exists; the quit flag is reset before the new
		/// thread starts.
		/// </summary>
		protected void StartQueryThread(IDataBackend queryThreadBackend)
		{
			if (QueryThread == null)
			{
				QueryThreadQuitFlag = false;
				QueryThreadBackend = queryThreadBackend;
				PendingWorkItems = new BlockingCollection<QueryThreadWorkItem>(100);
				QueryThread = new Thread(QueryThreadLoop);
				QueryThread.Name = "NeoLinq query thread";
				QueryThread.Start();
			}
		}

		/// <summary>
		/// Setting the flag and calling CompleteAdding first lets a blocked TryTake return; the
		/// thread gets one second to exit before Abort. The finally block clears all three fields
		/// even if a step throws, so StartQueryThread can create a fresh thread later.
		/// </summary>
		protected void StopQueryThread()
		{
			QueryThreadQuitFlag = true;
			if (PendingWorkItems != null)
				PendingWorkItems.CompleteAdding();

			try
			{
				if (QueryThread != null)
					// Wait up to 1000ms for loop thread to exit
					if (!QueryThread.Join(1000))
						QueryThread.Abort();
				// Items the loop has not taken are cancelled, so their callers do not wait for ever.
				if (PendingWorkItems != null)
					foreach (var item in PendingWorkItems)
						item.TaskSource.TrySetCanceled();
				if (QueryThreadBackend != null)
					QueryThreadBackend.Dispose();
			}
			finally
			{
				QueryThread = null;
				QueryThreadBackend = null;
				PendingWorkItems = null;
			}
		}

		/// <summary>
		/// True from StartQueryThread until StopQueryThread, whether or not the loop is still
		/// alive.
		/// </summary>
		public bool QueryThreadStarted
		{
			get { return QueryThread != null; }
		}

		/// <summary>
		/// CancelIfPending: if a queued, uncanceled item with the same WorkId exists, the new item
		/// is canceled and not queued. ReplacePending: queued items with that WorkId are canceled
		/// before the new one is added. Any failure, such as no query thread or an Add after
		/// CompleteAdding, cancels the item's task and rethrows.
		/// </summary>
		internal void RunAsyncQuery(Expression expression, QueryThreadWorkItem workItem)
		{
			try
			{
				if (QueryThread == null)
					throw new InvalidOperationException("This context has no query thread");

				workItem.Query = expression;
				if (workItem.Mode == QueryThreadMode.CancelIfPending)
				{
					if (PendingWorkItems.Any(t => ((t.WorkId == workItem.WorkId) && !(t.IsCanceled))))
					{
						workItem.TaskSource.SetCanceled();
						return;
					}
				}
				else if (workItem.Mode == QueryThreadMode.ReplacePending)
					CancelAsyncQuery(workItem.WorkId);
				PendingWorkItems.Add(workItem);
			}
			catch
			{
				workItem.TaskSource.SetCanceled();
				throw;
			}
		}

		/// <summary>
		/// Only marks the tasks of matching queued items as canceled; those items stay queued and
		/// ProcessTask skips them. An item already taken by the loop is not affected.
		/// </summary>
		public void CancelAsyncQuery(Guid workId)
		{
			foreach (var item in PendingWorkItems.Where(t => (t.WorkId == workId)))
			{
				if (!item.IsCanceled)
					item.TaskSource.SetCanceled();
			}
		}

		/// <summary>
		/// Runs until Running is false. After the inner loop ends it sleeps LoopSleepMS; on abort
		/// it sets the quit flag, resets the abort and leaves; any other exception makes it wait 5
		/// seconds and go on. The finally block keeps Running false afterwards.
		/// </summary>
		void QueryThreadLoop()
		{
			try
			{
				while (Running)
				{
					try
					{
						QueryThreadWorkItem workItem;
						// TryTake with -1 blocks until an item arrives. It returns false once
						// CompleteAdding was called and the queue is empty, which is how
						// StopQueryThread wakes this loop. Running is checked before the take, so no
						// item is taken after the quit flag is set and then dropped.
						while ((Running) && PendingWorkItems.TryTake(out workItem, -1))
						{
							ProcessTask(workItem);
						}
						Thread.Sleep(LoopSleepMS);
					}
					catch (ThreadAbortException)
					{
						QueryThreadQuitFlag = true;
						Thread.ResetAbort();
						break;
					}
					catch (Exception)
					{
						Thread.Sleep(5 * 1000);
					}
				}
			}
			catch (ThreadAbortException)
			{
				Thread.ResetAbort();
			}
			finally
			{
				QueryThreadQuitFlag = true;
			}
		}

		/// <summary>
		/// Canceled items are skipped. The raw result from QueryThreadBackend is passed to
		/// SetResult without going through the entity cache; errors go to the task, while an abort
		/// cancels the item and is rethrown for the loop to handle.
		/// </summary>
		void ProcessTask(QueryThreadWorkItem workItem)
		{
			try
			{
				if (!workItem.IsCanceled)
					workItem.SetResult(QueryThreadBackend.Execute(workItem.Query));
			}
			catch (ThreadAbortException)
			{
				if (!workItem.IsCanceled)
					workItem.TaskSource.SetCanceled();
				throw;
			}
			catch (Exception ex)
			{
				workItem.TaskSource.SetException(ex);
			}
		}

		/// <summary>
		/// Needs the quit flag clear and the thread state exactly Running. Read on the query thread
		/// this holds while it runs; read from another thread it is false while the loop waits or
		/// sleeps, because the state is then WaitSleepJoin.
		/// </summary>
		public bool Running
		{
			get
			{
				return (!QueryThreadQuitFlag) && (QueryThread.ThreadState == ThreadState.Running);
			}
		}
	}
}
