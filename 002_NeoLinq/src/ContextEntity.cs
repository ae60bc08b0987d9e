/*
 * Base class for entities tracked by a NeoContext. It finds the owning context (its own while not
 * disposed, otherwise the top of a per-thread stack) and raises change notifications, reporting
 * each pending change to that context first. It also keeps foreign-key integers and cached
 * reference objects in step. Subclass property accessors call SetProperty, SetForeignKey,
 * SetReference, GetReference and GetCollection, which compare values, raise PropertyChanging,
 * assign, then raise PropertyChanged. SetThreadContext and RemoveThreadContext must be called in
 * matching pairs, last in first out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace NeoLinq
{
	[DataContract]
	public abstract class ContextEntity :
		IContextEntity
	{
		protected abstract int EntityId { get; set; }

		/// <summary>
		/// Used only while set and not disposed; otherwise the Context getter falls back to the
		/// thread's context.
		/// </summary>
		private NeoContext _Context;

		/// <summary>
		/// Each thread has its own stack, which stays null until the first SetThreadContext on that
		/// thread, so every reader checks for null.
		/// </summary>
		[ThreadStatic]
		static Stack<NeoContext> _ThreadContextStack;

		protected abstract void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool autoSyncOnly);
		
		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;

		List<PropertyChangingEventHandler> StoredPropertyChangingDelegates { get; set; }
		List<PropertyChangedEventHandler> StoredPropertyChangedDelegates { get; set; }

		/// <summary>
		/// True only while IContextEntity.Refresh runs; it suppresses both events and the report to
		/// the context.
		/// </summary>
		bool NoEvents { get; set; }
		internal bool Initialized { get; private set; }

		#region IContextEntity

		NeoContext IContextEntity.Context
		{
			get
			{
				// A disposed own context is skipped, so the result may be the thread context or
				// null.
				if (HaveContext) return _Context;
				return GetThreadContext();
			}
			set
			{
				if (value == _Context) return;
				_Context = value;
			}
		}

		public NeoContext Context => ((IContextEntity)this).Context;

		public bool HaveContext => _Context != null && !_Context.Disposed;

		protected void SendPropertyChanging(string propertyName)
		{
			if (!NoEvents)
			{
				// The context is told before any handler runs, and only on the changing side;
				// Context can be null when neither an own nor a thread context exists.
				Context?.ReportEntityPropertyChange(this);
				PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
			}
		}

		protected void SendPropertyChanged(string propertyName)
		{
			if ((PropertyChanged != null) && !NoEvents) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		int IContextEntity.EntityId
		{
			get => EntityId;
			set
			{
				// Because this reads Context, assigning an id also throws inside a
				// SetThreadContext scope, even if the entity has no own context.
				if (Context != null) throw new Exception("Context != null!");
				EntityId = value;
			}
		}

		internal void InitializeEntity()
		{
			Initialized = true;
		}

		void IContextEntity.Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool autoSyncOnly)
		{
			try
			{
				// The finally block turns events back on even if the subclass Refresh throws.
				NoEvents = true;
				Refresh(originalEntity, freshEntity, autoSyncOnly);
			}
			finally
			{
				NoEvents = false;
			}
		}

		IContextEntity IContextEntity.Clone(bool clearContext)
		{
			return Clone(clearContext);
		}

		/// <summary>
		/// MemberwiseClone is shallow, so the clone shares the context, the event delegates and the
		/// stored handler lists with the original. Clearing only nulls the clone's own field, and
		/// its Context can still resolve to the thread context.
		/// </summary>
		protected virtual IContextEntity Clone(bool clearContext = false)
		{
			var clone = (IContextEntity)MemberwiseClone();
			if (clearContext) clone.Context = null;
			return clone;
		}

		IEnumerable<IContextEntity> IContextEntity.LoadReferencesToMe()
		{
			return LoadReferencesToMe();
		}

		/// <summary>
		/// By default an entity has no incoming references; subclasses override this.
		/// </summary>
		protected virtual IEnumerable<IContextEntity> LoadReferencesToMe()
		{
			return new List<IContextEntity>();
		}

		IEnumerable<IContextEntity> IContextEntity.LoadReferencesFromMe()
		{
			// Looks each key up in the current context's table; a null key yields null. A context
			// is required here.
			return LoadReferencesFromMe(
				(type, id) =>
					id == null
						? null
						: Context.GetTable(type).FindEntityById(id.Value, false));
		}

		IEnumerable<IContextEntity> IContextEntity.LoadReferencesFromMe(IEnumerable<IContextEntity> allEntities)
		{
			// Searches the given in-memory entities for the first one with both the id and the
			// exact runtime type, so a derived type does not match.
			return LoadReferencesFromMe(
				(type, id) =>
					id == null
						? null
						: allEntities.Where(e => e.EntityId == id && e.GetType() == type).FirstOrDefault());
		}
		
		IEnumerable<IContextEntity> IContextEntity.LoadReferencesFromMe(Func<Type, int, IContextEntity> getEntity)
		{
			return LoadReferencesFromMe((type, id) => id == null ? null : getEntity.Invoke(type, id.Value));
		}

		/// <summary>
		/// Subclasses override this and call getEntity for each foreign key. The three interface
		/// overloads differ only in how that lookup is resolved.
		/// </summary>
		protected virtual IEnumerable<IContextEntity> LoadReferencesFromMe(Func<Type, int?, IContextEntity> getEntity)
		{
			return new List<IContextEntity>();
		}

		public static void SetThreadContext(NeoContext context)
		{
			if (_ThreadContextStack == null) _ThreadContextStack = new Stack<NeoContext>();
			_ThreadContextStack.Push(context);
		}

		public static void RemoveThreadContext(NeoContext context)
		{
			if (_ThreadContextStack == null) throw new InvalidOperationException("SetThreadContext() never called");
			if (_ThreadContextStack.Count < 1) throw new InvalidOperationException("No thread context set");
			// Only the context on top may be removed, which enforces strict nesting of Set/Remove
			// calls.
			if (_ThreadContextStack.Peek() != context) throw new InvalidOperationException("Add/RemoveThreadContext() not called in pairs");
			_ThreadContextStack.Pop();
		}

		public static NeoContext GetThreadContext()
		{
			if ((_ThreadContextStack != null) && (_ThreadContextStack.Count > 0)) return _ThreadContextStack.Peek();
			return null;
		}

		#endregion

		internal void StoreEventHandlers()
		{
			// Snapshots the current handlers; a list stays null when the event has no subscribers.
			StoredPropertyChangedDelegates = PropertyChanged?.GetInvocationList().Cast<PropertyChangedEventHandler>().ToList();
			StoredPropertyChangingDelegates = PropertyChanging?.GetInvocationList().Cast<PropertyChangingEventHandler>().ToList();
		}

		internal void RestoreEventHandlers()
		{
			// Clearing first drops handlers added since the store and avoids adding stored ones
			// twice. The stored lists are cleared afterwards, so a second restore without a new
			// store leaves the entity with no handlers.
			ClearEventHandlers();
			if (StoredPropertyChangedDelegates != null)
			{
				foreach (var d in StoredPropertyChangedDelegates)
				{
					PropertyChanged += d;
				}
			}
			if (StoredPropertyChangingDelegates != null)
			{
				foreach (var d in StoredPropertyChangingDelegates)
				{
					PropertyChanging += d;
				}
			}
			ClearStoredEventHandlers();
		}

		internal void ClearStoredEventHandlers()
		{
			StoredPropertyChangedDelegates = null;
			StoredPropertyChangingDelegates = null;
		}

		internal void ClearEventHandlers()
		{
			PropertyChanged = null;
			PropertyChanging = null;
		}

		protected void SetProperty<T>(ref T? currentValue, T? newValue, [CallerMemberName] string propertyName = null) where T : struct
		{
			// When NeoCompare.Compare reports the values equal, nothing is assigned and no event
			// is raised.
			if (NeoCompare.Compare(newValue, currentValue)) return;
			SendPropertyChanging(propertyName);
			currentValue = newValue;
			SendPropertyChanged(propertyName);
		}

		protected void SetProperty<T>(ref T currentValue, T newValue, [CallerMemberName] string propertyName = null)
		{
			if (NeoCompare.Compare(newValue, currentValue)) return;
			SendPropertyChanging(propertyName);
			currentValue = newValue;
			SendPropertyChanged(propertyName);
		}

		/// <summary>
		/// Fills a null key lazily from the reference. A reference whose EntityId is still 0
		/// returns 0 without caching it. For example, with key null and reference id 0 the result
		/// is 0; once the reference gets id 7, the next call returns and stores 7.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected int? GetForeignKey<T>(ref int? currentKey, T reference) where T : class, IContextEntity
		{
			if (currentKey == null && reference != null)
			{
				if (reference.EntityId == 0) return 0;
				currentKey = reference.EntityId;
			}
			return currentKey;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected int GetForeignKey<T>(ref int currentKey, T reference) where T : class, IContextEntity
		{
			// Here 0 means unset, and a reference with id 0 leaves the key at 0.
			if (currentKey == 0 && reference != null) currentKey = reference.EntityId;
			return currentKey;
		}

		protected void SetForeignKey<T>(ref int currentValue, int newValue, ref T reference, [CallerMemberName] string propertyName = null) where T : class, IContextEntity
		{
			if (currentValue == newValue) return;
			SendPropertyChanging(propertyName);
			currentValue = newValue;
			// Changing the key drops the cached reference, so the next GetReference loads the
			// entity for the new key.
			reference = null;
			SendPropertyChanged(propertyName);
		}

		protected void SetForeignKey<T>(ref int? currentValue, int? newValue, ref T reference, [CallerMemberName] string propertyName = null) where T : class, IContextEntity
		{
			if (currentValue == newValue) return;
			SendPropertyChanging(propertyName);
			currentValue = newValue;
			reference = null;
			SendPropertyChanged(propertyName);
		}

		protected T GetReference<T>(ref T reference, int foreignKey) where T : class, IContextEntity
		{
			// Loads lazily by key; key 0 means no reference, and without a context the cached
			// value, possibly null, is returned.
			if (reference == null && foreignKey != 0 && Context != null)
			{
				var dataContext = Context.GetTable<T>();
				reference = dataContext.FindEntityById(foreignKey, false);
			}
			return reference;
		}

		protected T GetReference<T>(ref T reference, int? foreignKey) where T : class, IContextEntity
		{
			if (reference == null && foreignKey != null && Context != null)
			{
				var dataContext = Context.GetTable<T>();
				reference = dataContext.FindEntityById((int)foreignKey, false);
			}
			return reference;
		}

		protected void SetReference<T>(ref T currentRef, T newRef, ref int foreignKey, [CallerMemberName] string propertyName = null) where T : class, IContextEntity
		{
			// Acts when the reference changes, or when clearing to null while a key is still
			// stored.
			if (newRef != currentRef || (newRef == null && foreignKey != 0))
			{
				// Assigning the entity the key already names (for example key 5 and an entity with
				// id 5 after a lazy load) only caches it and raises no events.
				if (newRef != null && newRef.EntityId != 0 && newRef.EntityId == foreignKey)
				{
					currentRef = newRef;
					return;
				}

				SendPropertyChanging(propertyName);
				currentRef = newRef;
				// A new entity whose id is still 0 sets key 0; GetForeignKey fills in the real id
				// later.
				if (newRef != null && newRef.EntityId != 0) foreignKey = newRef.EntityId;
				else foreignKey = 0;
				SendPropertyChanged(propertyName);
			}
		}

		protected void SetReference<T>(ref T currentRef, T newRef, ref int? foreignKey, [CallerMemberName] string propertyName = null) where T : class, IContextEntity
		{
			if (newRef != currentRef || (newRef == null && foreignKey != null))
			{
				if (newRef != null && newRef.EntityId == foreignKey)
				{
					currentRef = newRef;
					return;
				}
				
				SendPropertyChanging(propertyName);
				currentRef = newRef;
				// A null reference, or one without an id yet, clears the key to null.
				if (newRef != null && newRef.EntityId != 0) foreignKey = newRef.EntityId;
				else foreignKey = null;
				SendPropertyChanged(propertyName);
			}
		}

		protected NeoEntityCollection<T> GetCollection<T>(Expression<Func<T, int>> foreignKey) where T : class, IContextEntity
		{
			if (Context == null) return null;
			// Builds the predicate x => x.Key == EntityId from the selector's member name; the
			// selector body must be a direct member access or the cast throws. EntityId is
			// captured as a constant now, so a collection built before the id is assigned keeps
			// filtering on the old value.
			var memberexpr = (MemberExpression)foreignKey.Body;
			var parameter = Expression.Parameter(typeof(T));
			var parametermember = Expression.PropertyOrField(parameter, memberexpr.Member.Name);
			var constant = Expression.Constant(EntityId);
			var lambda = Expression.Lambda<Func<T, bool>>(Expression.Equal(parametermember, constant), parameter);
			var table = Context.GetTable<T>();
			return new NeoEntityCollection<T>(((IQueryable<T>)table).Where(lambda));
		}

		protected NeoEntityCollection<T> GetCollection<T>(Expression<Func<T, int?>> foreignKey) where T : class, IContextEntity
		{
			if (Context == null) return null;
			var memberexpr = (MemberExpression)foreignKey.Body;
			var parameter = Expression.Parameter(typeof(T));
			var parametermember = Expression.PropertyOrField(parameter, memberexpr.Member.Name);
			// Expression.Equal needs both operands of the same type, so the int id is converted to
			// int?.
			var constant = Expression.Convert(Expression.Constant(EntityId), typeof(int?));
			var lambda = Expression.Lambda<Func<T, bool>>(Expression.Equal(parametermember, constant), parameter);
			var table = Context.GetTable<T>();
			return new NeoEntityCollection<T>(((IQueryable<T>)table).Where(lambda));
		}
	}
}
