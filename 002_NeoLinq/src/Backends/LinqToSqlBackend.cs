/*
 * Adapts a LINQ to SQL DataContext to IDataBackend. Queries are rewritten by NeoVisitor and then
 * run through the provider's internal Execute. Mapped method calls go through DataContext's
 * internal ExecuteMethodCall. Both are reached by reflection and bound to delegates once, in the
 * constructor. Saves go through a short-lived submit context on the same connection and
 * transaction, built from a mapping with functions and associations removed. Mapping sources are
 * cached statically by connection string, and deadlock victims outside an ambient transaction are
 * retried after randomized, growing sleeps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Data.Linq.Mapping;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using NeoLinq.Backends.Mapping;
using System.Text;
using System.Collections.Concurrent;
using System.Transactions;

namespace NeoLinq.Backends
{
	/// <summary>
	/// Backend to use LinqToSql
	/// </summary>
	public class LinqToSqlBackend : DataContext, IDataBackend
	{
		#region Private fields

		/// <summary>
		/// Seconds; used as CommandTimeout both for this context and for every submit context
		/// created in CommitSubmitContext.
		/// </summary>
		private const int DefaultCommandTimeoutSeconds = 300;

		/// <summary>
		/// Shared by all instances and keyed only by connection string, so the first mapping XML
		/// parsed for a connection string is reused by later instances with that string.
		/// </summary>
		private static ConcurrentDictionary<string, MappingSource> _cachedMappingSource = new ConcurrentDictionary<string, MappingSource>();
		private static ConcurrentDictionary<string, MappingSource> _cachedStrippedMappingSource = new ConcurrentDictionary<string, MappingSource>();
        /// <summary>
        /// Maps table name to entity type name. Stored next to the stripped mapping so that
        /// instances hitting that cache get the map StripMapping filled.
        /// </summary>
        private static ConcurrentDictionary<string, Dictionary<string, string>> _cachedtableTypeMap = new ConcurrentDictionary<string, Dictionary<string, string>>();



        private Dictionary<string, MethodInfo> MethodCallMapping;
		private IDbConnection _connection;
		private NeoVisitor _visitor;
		private List<Type> _tableTypes;
		/// <summary>
		/// The signatures match the provider's Execute and DataContext's ExecuteMethodCall, so
		/// Delegate.CreateDelegate can bind them directly instead of invoking through reflection on
		/// each call.
		/// </summary>
		private delegate IExecuteResult ExecuteExpressionDelegate(Expression expression);
		private delegate IExecuteResult ExecuteMethodCallDelegate(object instance, MethodInfo methodInfo, params object[] parameters);
		private ExecuteExpressionDelegate _executeFunction;
		private ExecuteMethodCallDelegate _executeMethodCallFunction;

        #endregion Private fields

        #region Properties

        /// <summary>
        /// Mapping without functions or associations. Used by submit contexts and GetEntityIdName;
        /// queries use the full mapping passed to the base constructor.
        /// </summary>
        private MappingSource SubmitMapping { get; set; }
		private object Provider { get; set; }
		private string Xml { get; set; }
		private Type ContextType { get; set; }
		/// <summary>
		/// Deadlock retry tuning read by PerformWithDeadlockRetries. The sleeps are milliseconds
		/// for Thread.Sleep, and DeadLockRetries counts retries after the first failure.
		/// </summary>
		protected int DeadLockMinSleep { get; set; }
		protected int DeadLockMaxSleep { get; set; }
		protected int DeadLockExtSleep { get; set; }
		protected int DeadLockRetries { get; set; }
		public string ConnectionString
		{
			get { return Connection.ConnectionString; }
		}

        /// <summary>
        /// Filled by StripMapping on a stripped-mapping cache miss. On a hit it is replaced by the
        /// cached dictionary, so instances with one connection string share one map object.
        /// </summary>
        Dictionary<string, string> _tableTypeMap = new Dictionary<string, string>();

		#endregion Properties

		#region Events

		public event Action<string> InfoMessage;

		#endregion Events

		#region Constructors

		/// <summary>
		/// Shares the other backend's connection object. _connection stays null here, so disposing
		/// this backend leaves that connection to its owner.
		/// </summary>
		public LinqToSqlBackend(LinqToSqlBackend sharedConnectionBackend) :
			this((IDbConnection)sharedConnectionBackend.Connection, sharedConnectionBackend.Xml, sharedConnectionBackend.ContextType)
		{
		}

		public LinqToSqlBackend(string fileOrServerConnection, string xmlMapping, Type contextType, SqlCredential credential = null)
			: this(fileOrServerConnection, xmlMapping, false, contextType, credential)
		{
		}

		/// <summary>
		/// Records the connection it created so that Dispose closes it. With dedicatedConnection
		/// the connection is opened at once; otherwise LINQ to SQL opens it when needed.
		/// </summary>
		public LinqToSqlBackend(string fileOrServerConnection, string xmlMapping, bool dedicatedConnection, Type contextType, SqlCredential credential = null)
			: this(CreateConnection(fileOrServerConnection, credential, dedicatedConnection), xmlMapping, contextType)
		{
			_connection = Connection;
		}

		private LinqToSqlBackend(IDbConnection connection, string xmlMapping, Type contextType)
			: base(connection, GetCachedMappingSource(connection.ConnectionString, xmlMapping))
		{
			DeadLockMinSleep = DefaultCommandTimeoutSeconds;
			DeadLockMaxSleep = 2000;
			DeadLockExtSleep = 500;
			DeadLockRetries = 30;
			// SubmitChanges stops at the first conflict, and CommitSubmitContext then resolves it
			// by keeping the client's changes and resubmits.
			SubmitConflictMode = ConflictMode.FailOnFirstConflict;
			AutoResolve = true;
			AutoResolveMode = RefreshMode.KeepChanges;
            // When true, CommitEntities submits deletions before inserts and updates, in a
            // separate context, inside one transaction.
            DeleteLastInSubmit = true;
            CommandTimeout = DefaultCommandTimeoutSeconds;

			Xml = xmlMapping;
			MethodCallMapping = new Dictionary<string, MethodInfo>();
			SubmitMapping = GetCachedStrippedMappingSource(connection.ConnectionString, xmlMapping);
			ContextType = contextType;
			_visitor = new NeoVisitor(this, contextType);

            // This context only reads; SubmitChanges runs on the separate submit contexts, which
            // track the entities they are given.
            ObjectTrackingEnabled = false;

            // Reads DataContext's private provider field so that rewritten queries can be sent to
            // the provider directly.
            FieldInfo providerField = typeof(DataContext).GetField("provider", BindingFlags.NonPublic | BindingFlags.Instance);
			Provider = providerField.GetValue(this);
			// The method is an explicit interface implementation, so it is found by its
			// interface-qualified name with NonPublic binding.
			MethodInfo executeMethod = Provider.GetType().GetMethod("System.Data.Linq.Provider.IProvider.Execute", BindingFlags.FlattenHierarchy | BindingFlags.NonPublic | BindingFlags.Instance,
																  null, new Type[] { typeof(Expression) }, null);

            if (executeMethod == null) 
			    throw new NullReferenceException("System.Data.Linq.Provider.IProvider.Execute");

            _executeFunction = (ExecuteExpressionDelegate)Delegate.CreateDelegate(typeof(ExecuteExpressionDelegate), Provider, executeMethod);
			MethodInfo executeMethodCall = typeof(DataContext).GetMethod("ExecuteMethodCall", BindingFlags.Instance | BindingFlags.NonPublic);

            if (executeMethodCall == null) 
				throw new NullReferenceException("ExecuteMethodCall");
            
            _executeMethodCallFunction = (ExecuteMethodCallDelegate)Delegate.CreateDelegate(typeof(ExecuteMethodCallDelegate), this, executeMethodCall);

            if (connection is SqlConnection)
            {
                ((SqlConnection)connection).InfoMessage += Connection_InfoMessage;
            }
        }

        private void Connection_InfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            InfoMessage?.Invoke(e.Message);
        }


        private static MappingSource GetCachedMappingSource(string fileOrServerConnection, string xmlMapping)
		{
			MappingSource ms;
			if (!_cachedMappingSource.TryGetValue(fileOrServerConnection, out ms))
			{
				ms = XmlMappingSource.FromXml(xmlMapping);
                _cachedMappingSource[fileOrServerConnection] = ms;
			}
			return ms;
		}

		/// <summary>
		/// An instance method because StripMapping writes this instance's _tableTypeMap; that map
		/// is published to the static cache together with the stripped mapping.
		/// </summary>
		private MappingSource GetCachedStrippedMappingSource(string fileOrServerConnection, string xmlMapping)
		{
			MappingSource ms;
			if (!_cachedStrippedMappingSource.TryGetValue(fileOrServerConnection, out ms))
			{
                ms = XmlMappingSource.FromXml(StripMapping(xmlMapping));
				_cachedStrippedMappingSource[fileOrServerConnection] = ms;
                _cachedtableTypeMap[fileOrServerConnection] = _tableTypeMap;
            }
            else
            {
                _tableTypeMap = _cachedtableTypeMap[fileOrServerConnection];
            }
			return ms;
		}

		private static IDbConnection CreateConnection(string fileOrServerConnection, SqlCredential credential, bool dedicatedConnection)
		{
			var connection = new SqlConnection(fileOrServerConnection);
			if(credential != null)
				connection.Credential = credential;
            if (dedicatedConnection)
                connection.Open();
            
            return connection;
		}

		/// <summary>
		/// Round-trips the mapping XML through the Database serialization type. It clears
		/// functions, keeps only non-association members of each table type and records table name
		/// to type name. A table name that appears twice makes Dictionary.Add throw
		/// ArgumentException.
		/// </summary>
		private string StripMapping(string strMap)
		{
			StringReader sr = new StringReader(strMap);
			XmlSerializer serializer = new XmlSerializer(typeof(Database));
			Database database = (Database)serializer.Deserialize(XmlReader.Create(sr));
			database.Function = null;

			foreach (var itemTable in database.Table)
			{
                this._tableTypeMap.Add(itemTable.Name, itemTable.Type.Name);
				List<object> properties = new List<object>();
				foreach (var propTable in itemTable.Type.Items)
				{
					if (!(propTable is Association))
						properties.Add(propTable);
				}

				// Leaves columns only, so submit contexts know nothing of the relationships
				// between the entities they save.
				itemTable.Type.Items = properties.ToArray();
            }
            
			StringBuilder sb = new StringBuilder();
			using (XmlWriter xw = XmlWriter.Create(sb))
			{
				serializer.Serialize(xw, database);
			}
			return sb.ToString();
		}

		#endregion Constructors

		#region Methods
		/// <summary>
		/// CreateSubmitContext
		/// </summary>
		protected virtual DataContext CreateSubmitContext(IDbConnection connection, MappingSource mapping)
		{
			return new DataContext(connection, mapping);
		}

		public List<Type> GetTableTypes()
		{
            if (_tableTypes == null)
            {
                // Built once from the full mapping; the same list instance is returned to every
                // caller.
                _tableTypes = Mapping.GetTables().Select(mt => mt.RowType.Type).ToList();
            }

			return _tableTypes;
		}

        public string GetEntityTypeNameByTableName(string tableName)
        {     
            return this._tableTypeMap.ContainsKey(tableName) ? this._tableTypeMap[tableName] : null;
        }

        public string GetTableNameByEntityTypeName(string typeName)
        {
            foreach (var item in this._tableTypeMap)
            {
                if (item.Value == typeName)
                    return item.Key;
            }

            return null;
        }

		#endregion Methods

		#region IDataBackend members
		string IDataBackend.GetCommandText(IQueryable query)
		{
			return GetCommand(query).CommandText;
		}

		object IDataBackend.Execute(Expression expression)
		{
            // NeoVisitor redirects calls made on the context type to matching methods of this
            // backend before the provider translates the tree.
            expression = _visitor.Visit(expression);
			IExecuteResult result = _executeFunction(expression);
			return result.ReturnValue;
		}

		/// <summary>
		/// Resolves by name only, on the runtime type, so subclass methods are found. Results are
		/// cached, and an unknown name throws InvalidOperationException.
		/// </summary>
		private MethodInfo GetMethodInfo(string name)
		{
			MethodInfo method;
			if (!MethodCallMapping.TryGetValue(name, out method))
			{
				method = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method == null)
					throw new InvalidOperationException(string.Format("Method {0} doesn't exist in datacontext {1}", name, GetType().Name));
				MethodCallMapping.Add(name, method);
			}
			return method;
		}

		IEnumerable<RowMapping<T>> IDataBackend.GetRowMappings<T>()
		{
            // Uses the full mapping. Association members are skipped, so one RowMapping is
            // produced per mapped column.
            var t = this.Mapping.GetTable(typeof(T));            
                            
            foreach (var member in t.RowType.DataMembers)
			{
                
				// Each Getter closes over its own member and reads the boxed value through LINQ to
				// SQL's member accessor.
				if (!member.IsAssociation)
					yield return new RowMapping<T>()
					{
						DBGenerated = member.IsDbGenerated,
						RowName = member.MappedName,
						MemberInfo = member.Member,
						MemberType = member.Type,
						Getter = (T e) => member.MemberAccessor.GetBoxedValue(e)
					};
			}
		}

		IQueryable<T> IDataBackend.CreateMethodCallQuery<T>(MethodInfo methodInfo, object[] parameters)
		{
			// Only the name of the passed method is used; the call is rebuilt against this
			// backend's method of that name.
			return CreateMethodCallQuery<T>(this, GetMethodInfo(methodInfo.Name), parameters);
		}

		T IDataBackend.ExecuteMethodCallScalar<T>(MethodInfo methodInfo, object[] parameters)
		{
            var res = ExecMethodCall(methodInfo, parameters);

            if (res != null && typeof(T) != res.GetType())
            {
                // An int result is read as bool when T is bool: 0 gives false, and any other
                // value, such as 1 or -1, gives true. Other mismatches reach the plain cast below.
                if (typeof(T) == typeof(bool) && res.GetType() == typeof(int))
                    return (int)res == 0 ? (T)(object)false : (T)(object)true;
            }

			return (T)res;
		}

		IEnumerable<T> IDataBackend.ExecuteMethodCallEnumerable<T>(MethodInfo methodInfo, object[] parameters)
		{
			return ((IEnumerable<T>)ExecMethodCall(methodInfo, parameters)).ToList();
		}

		object IDataBackend.ExecuteMethodCall(MethodInfo methodInfo, object[] parameters)
		{
			return ExecMethodCall(methodInfo, parameters);
		}

		/// <summary>
		/// Resolves the backend method by name, then runs it under deadlock retries; result keeps
		/// the return value of the attempt that completed.
		/// </summary>
		private object ExecMethodCall(MethodInfo methodInfo, object[] parameters)
		{
			MethodInfo method = GetMethodInfo(methodInfo.Name);
			object result = null;
			PerformWithDeadlockRetries(() => 
			{
				IExecuteResult iresult = _executeMethodCallFunction?.Invoke(this, method, parameters);
				result = iresult?.ReturnValue;
			});
			return result;
		}

		/// <summary>
		/// Replaces each null argument with a literal NULL in the query text and puts an empty
		/// string in its slot, so later placeholders keep their indices. Example: 'a={0} and b={1}'
		/// with [null, 5] becomes 'a=NULL and b={1}' with ['', 5]. The braces stop {1} from
		/// matching {10}. The caller's array is changed in place.
		/// </summary>
		private void AvoidMSBug(ref string query, ref object[] parameters)
		{
			if (parameters == null)
				return;

			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i] == null)
				{
					query = query.Replace("{" + i + "}", "NULL");
					parameters[i] = string.Empty;
				}
			}
		}

		int IDataBackend.ExecuteSQL(string query, object[] parameters)
		{
			int result = 0;
			AvoidMSBug(ref query, ref parameters);
            PerformWithDeadlockRetries(() => result = ExecuteCommand(query, parameters));
			return result;
		}

		IEnumerable<TResult> IDataBackend.ExecuteSQLEnumerable<TResult>(string query, params object[] parameters)
		{
			IEnumerable<TResult> result = null;
			AvoidMSBug(ref query, ref parameters);
            PerformWithDeadlockRetries(() => result = ExecuteQuery<TResult>(query, parameters));
			return result;
		}

		IQueryable IDataBackend.GetTableQuery<T>(INeoTable table)
		{
			return GetTable<T>();
		}

		bool IDataBackend.IsTableQuery(IQueryable query)
		{
			return query is ITable;
		}

		/// <summary>
		/// Prefers the database-generated identity member, otherwise the first primary key member.
		/// A type with no identity members makes First throw.
		/// </summary>
		public string GetEntityIdName(Type entityType)
		{
			MetaModel model = SubmitMapping.GetModel(typeof(DataContext));
			MetaType type = model.GetMetaType(entityType);

			if (type.DBGeneratedIdentityMember != null)
				return type.DBGeneratedIdentityMember.Name;

			var identities = type.IdentityMembers;
			return identities.First().Name;
		}

		void IDataBackend.CommitEntities(IEnumerable<IContextEntity> insertedEntities, IEnumerable<ChangedObject> changedEntities, IEnumerable<IContextEntity> deletedEntities)
		{
            // With deletions present and DeleteLastInSubmit set, deletes go in one submit context
            // and inserts and updates in a second. Both run inside one transaction that is retried
            // as a whole on deadlock. Otherwise a single context lets LINQ to SQL order all three.
            if (deletedEntities != null && deletedEntities.Any() && DeleteLastInSubmit)
            {
                PerformInTransaction(null, () =>
                {
                    CommitSubmitContext(null, null, deletedEntities);
                    CommitSubmitContext(insertedEntities, changedEntities, null);
                });

            } else
			    CommitSubmitContext(insertedEntities, changedEntities, deletedEntities);
		}


        /// <summary>
        /// Builds a fresh context on the shared connection and current local transaction, registers
        /// the given entities with it and submits. Entities are attached, not queried, so no
        /// database read happens before the submit.
        /// </summary>
        private void CommitSubmitContext(IEnumerable<IContextEntity> insertedEntities, IEnumerable<ChangedObject> changedEntities, IEnumerable<IContextEntity> deletedEntities)
		{
			using (DataContext context = CreateSubmitContext(Connection, SubmitMapping))
			{
				context.Transaction = Transaction;
                context.CommandTimeout = DefaultCommandTimeoutSeconds;

                try
				{
					if (deletedEntities != null)
					{
						// Event handlers are stored before the context touches the entities and
						// restored in finally, even when the submit fails.
						StoreEventHandlers(deletedEntities);
						foreach (IContextEntity entity in deletedEntities)
						{
							context.GetTable(entity.GetType()).Attach(entity);
							context.GetTable(entity.GetType()).DeleteOnSubmit(entity);
						}
					}

					if (insertedEntities != null)
					{
						StoreEventHandlers(insertedEntities);
						foreach (IContextEntity entity in insertedEntities)
							context.GetTable(entity.GetType()).InsertOnSubmit(entity);

					}

					if (changedEntities != null)
					{
						StoreEventHandlers(changedEntities.Select(e => e.CurrentEntity));
						foreach (ChangedObject entity in changedEntities)
						{
							// Attaching with the original lets LINQ to SQL compare the two copies,
							// update the changed columns and use the original values for conflict
							// checks.
							context.GetTable(entity.CurrentEntity.GetType()).Attach(entity.CurrentEntity, entity.OriginalEntity);
						}
                    }


                    // On a change conflict with AutoResolve set, conflicts are resolved with
                    // AutoResolveMode and the whole submit is tried again. Without AutoResolve the
                    // exception propagates.
                    while (true)
                    {
                        try
                        {
                            PerformWithDeadlockRetries(() => context.SubmitChanges(SubmitConflictMode));
                            break;
						}
						catch (ChangeConflictException)
						{
							if (!AutoResolve)
								throw;

							ResolveConflicts(context);
                        }
                    }
                }
				finally
				{
					if (deletedEntities != null)
						RestoreEventHandlers(deletedEntities);
					
					if (insertedEntities != null)
						RestoreEventHandlers(insertedEntities);

					if (changedEntities != null)
						RestoreEventHandlers(changedEntities.Select(e => e.CurrentEntity));
				}
			}
		}

		private void StoreEventHandlers(IEnumerable<IContextEntity> entities)
		{
			foreach (IContextEntity entity in entities)
			{
				ContextEntity neoEntity = entity as ContextEntity;
				if (neoEntity != null)
					neoEntity.StoreEventHandlers();
			}
		}

		private void RestoreEventHandlers(IEnumerable<IContextEntity> entities)
		{
			foreach (IContextEntity entity in entities)
			{
				ContextEntity neoEntity = entity as ContextEntity;
				if (neoEntity != null)
					neoEntity.RestoreEventHandlers();
			}
		}

		/// <summary>
		/// Virtual so subclasses can resolve conflicts differently; the default applies
		/// AutoResolveMode to every conflicting object.
		/// </summary>
		protected virtual void ResolveConflicts(DataContext context)
		{
			foreach (ObjectChangeConflict conflict in context.ChangeConflicts)
				conflict.Resolve(AutoResolveMode);
		}

		NeoTransactionScope IDataBackend.CreateTransactionScope(NeoContext ctx, TimeSpan timeout)
		{
			return new StandardTransactionScope(ctx, timeout);
		}

		NeoTransactionScope IDataBackend.CreateTransactionScope(NeoContext ctx)
		{
			return new StandardTransactionScope(ctx);
		}

		void IDataBackend.PerformInTransaction(NeoContext ctx, Action action, TimeSpan timeout)
		{
			PerformInTransaction(ctx, action, timeout);
		}

		void IDataBackend.PerformInTransaction(NeoContext ctx, Action action)
		{
			PerformInTransaction(ctx, action);
		}

		/// <summary>
		/// The whole scope is the retry unit. On a deadlock the scope is disposed without Complete,
		/// which rolls it back, and the action runs again, so the action must tolerate being
		/// repeated.
		/// </summary>
		private void PerformInTransaction(NeoContext ctx, Action action, TimeSpan timeout)
		{
			PerformWithDeadlockRetries(() =>
			{
				using (StandardTransactionScope scope = new StandardTransactionScope(ctx, timeout))
				{
					action.Invoke();
					scope.Complete();
				}
			});
        }

		private void PerformInTransaction(NeoContext ctx, Action action)
		{
			PerformInTransaction(ctx, action, StandardTransactionScope.StandardTimeout);
		}

		/// <summary>
		/// Retries only SQL Server deadlock victims (error 1205), and only when no transaction is
		/// ambient. Inside one, the error is rethrown for the outermost scope, because the server
		/// has already rolled that transaction back. Other exceptions propagate at once.
		/// </summary>
		private void PerformWithDeadlockRetries(Action action)
		{
			int deadlockCounter = 0;
			while (true)
			{
				try
				{
					action.Invoke();
					break;
				}
				catch (SqlException ex)
				{
					if (ex.Number == 1205 && System.Transactions.Transaction.Current == null)  // Deadlock Victim
					{
						if (++deadlockCounter > DeadLockRetries)
							throw;
						// Random.Next excludes its upper bound. With defaults, the third retry
						// sleeps 300 to 3499 ms (2000 + 3 × 500 = 3500), and the 31st deadlock
						// rethrows.
						System.Threading.Thread.Sleep(new Random().Next(DeadLockMinSleep, DeadLockMaxSleep + (deadlockCounter * DeadLockExtSleep)));
					}
					else
						throw;
				}
			}
		}

		/// <summary>
		/// Wraps the provider's compiled query object. The explicit ICompiledQuery.Execute method
		/// is looked up by reflection on first use and then cached.
		/// </summary>
		private class LinqToSqlCompiledQuery
		{
			private MethodInfo _executeInfo;
			private object CompiledQuery { get; set; }

			public LinqToSqlCompiledQuery(object compiledQuery)
			{
				if (compiledQuery == null)
					throw new ArgumentNullException();

				CompiledQuery = compiledQuery;
			}

            public object Execute(object provider, object[] args)
			{
				if (_executeInfo == null)
				{
					_executeInfo = CompiledQuery.GetType().GetMethod("System.Data.Linq.Provider.ICompiledQuery.Execute", BindingFlags.FlattenHierarchy | BindingFlags.NonPublic | BindingFlags.Instance);
					if (_executeInfo == null)
						throw new NullReferenceException("System.Data.Linq.Provider.ICompiledQuery.Execute");
				}
				IExecuteResult result = (IExecuteResult)_executeInfo.Invoke(CompiledQuery, new object[] { provider, args });
				return result.ReturnValue;
			}
		}

		private class StandardTransactionScope : NeoTransactionScope
		{
			public static readonly TimeSpan StandardTimeout = TimeSpan.FromMinutes(15);

			private TransactionScope Scope { get; set; }

			public StandardTransactionScope(NeoContext ctx, TimeSpan timeout)
				: base(ctx)
			{
				// Required joins an existing ambient transaction or starts a new one, at
				// ReadCommitted and with a 15 minute timeout by default.
				Scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions()
				{
					Timeout = timeout,
					IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted
				});
			}

			public StandardTransactionScope(NeoContext ctx)
				: this(ctx, StandardTimeout)
			{
			}

			protected override void HandleComplete()
			{
				Scope.Complete();
			}

			protected override void HandleDispose()
			{
				Scope.Dispose();
				Scope = null;
			}
		}

		/// <summary>
		/// Compiles through the provider's explicit IProvider.Compile and wraps the result, so
		/// ExecuteCompiledQuery can later run it with arguments.
		/// </summary>
		object IDataBackend.CompileQuery(Expression query)
		{
			MethodInfo compileMethod = Provider.GetType().GetMethod("System.Data.Linq.Provider.IProvider.Compile", BindingFlags.FlattenHierarchy | BindingFlags.NonPublic | BindingFlags.Instance,
																  null, new Type[] { typeof(Expression) }, null);

            if (compileMethod == null)
			    throw new NullReferenceException("System.Data.Linq.Provider.IProvider.Compile");
			
            return new LinqToSqlCompiledQuery(compileMethod.Invoke(Provider, new object[] { query }));
		}

		object IDataBackend.ExecuteCompiledQuery(object compiledQuery, object[] args)
		{
			if (!(compiledQuery is LinqToSqlCompiledQuery))
				throw new ArgumentException();

			return ((LinqToSqlCompiledQuery)compiledQuery).Execute(Provider, args);
		}

		/// <summary>
		/// Base disposal runs first. Then the connection is disposed only if this backend created
		/// it, and cached delegates and mappings are released.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (_connection != null)
				_connection.Dispose();

			_connection = null;
			SubmitMapping = null;
			MethodCallMapping = null;
			_executeFunction = null;
			_executeMethodCallFunction = null;
        }

        #endregion IDataBackend members

        #region IDataBackend Props

        TextWriter IDataBackend.Log
        {
            get { return Log; }
            set { Log = value; }
        }


        public ConflictMode SubmitConflictMode { get; set; }
        public RefreshMode AutoResolveMode { get; set; }
        public bool AutoResolve { get; set; }
        public bool DeleteLastInSubmit { get; set; }
        #endregion
    }
}
