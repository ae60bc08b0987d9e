/*
 * Presents a master NeoContext as an IDataBackend, so another context can sit on top of it and
 * reuse its data source. Most members forward straight to the master's own backend. Query
 * execution is the exception: it goes through the master context, and any entity in the result
 * comes back via Clone(false) instead of as the master's own instance. CommitEntities replays
 * inserts, changes and deletes onto the master's tables and performs no data-source write of its
 * own. The master context is held but not owned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Common;
using System.IO;
using System.Transactions;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Reflection.Emit;
using NeoLinq;

namespace NeoLinq.Backends
{
	public class ContextBackend : IDataBackend, IDisposable
	{
		/// <summary>
		/// The context is stored without a null check, and every member dereferences it, so a null
		/// context fails on first use rather than here.
		/// </summary>
		public ContextBackend(NeoContext masterContext)
		{
			MasterContext = masterContext;
		}

		#region IDataBackend Members

		/// <summary>
		/// Handlers attach directly to the master backend's event, so they receive the messages the
		/// master backend raises, including those from the master's own work.
		/// </summary>
		event Action<string> IDataBackend.InfoMessage
		{
			add { MasterContext.Backend.InfoMessage += value; }
			remove { MasterContext.Backend.InfoMessage -= value; }
		}

		public string ConnectionString
		{
			get { return MasterContext.Backend.ConnectionString; }
		}

		string IDataBackend.GetCommandText(IQueryable query)
		{
			return MasterContext.Backend.GetCommandText(query);
		}

		IEnumerable<RowMapping<T>> IDataBackend.GetRowMappings<T>()
		{
			return MasterContext.Backend.GetRowMappings<T>();
		}

		TextWriter IDataBackend.Log
		{
			get
			{
				return MasterContext.Backend.Log;
			}
			set
			{
				MasterContext.Backend.Log = value;
			}
		}

		string IDataBackend.GetEntityTypeNameByTableName(string tableName)
		{
			return MasterContext.Backend.GetEntityTypeNameByTableName(tableName);
		}

		string IDataBackend.GetTableNameByEntityTypeName(string typeName)
		{
			return MasterContext.Backend.GetTableNameByEntityTypeName(typeName);
		}

		List<Type> IDataBackend.GetTableTypes()
		{
			return MasterContext.Backend.GetTableTypes();
		}

		/// <summary>
		/// Runs through MasterContext.ExecuteBackend with the cache mode on, not through the master
		/// backend directly. A single entity and a sequence of entities are passed through
		/// Clone(false). Any other result, such as a scalar or a sequence of non-entities, is
		/// returned unchanged. By interface covariance, a sequence of a reference type implementing
		/// IContextEntity also matches the second check.
		/// </summary>
		object IDataBackend.Execute(Expression expression)
		{
			object result = MasterContext.ExecuteBackend(expression, QueryCacheMode.WithCache);
			if (result is IContextEntity)
				return ((IContextEntity)result).Clone(false);
			else if (result is IEnumerable<IContextEntity>)
				return CopyEntities((IEnumerable<IContextEntity>)result);
			else
				return result;
		}

		/// <summary>
		/// Being an iterator, it clones nothing until enumerated, and each new enumeration walks
		/// the source again and clones every entity afresh.
		/// </summary>
		private IEnumerable<IContextEntity> CopyEntities(IEnumerable<IContextEntity> entities)
		{
			foreach (IContextEntity entity in entities)
			{
				yield return entity.Clone(false);
			}
		}

		object IDataBackend.ExecuteMethodCall(MethodInfo methodInfo, object[] parameters)
		{
			return MasterContext.ExecuteMethodCall(methodInfo, parameters);
		}

		T IDataBackend.ExecuteMethodCallScalar<T>(MethodInfo methodInfo, object[] parameters)
		{
			return MasterContext.ExecuteMethodCallScalar<T>(methodInfo, parameters);
		}

		IEnumerable<T> IDataBackend.ExecuteMethodCallEnumerable<T>(MethodInfo methodInfo, object[] parameters)
		{
			return MasterContext.ExecuteMethodCallEnumerable<T>(methodInfo, parameters);
		}

		IQueryable<T> IDataBackend.CreateMethodCallQuery<T>(MethodInfo methodInfo, object[] parameters)
		{
			return MasterContext.CreateMethodCallQuery<T>(methodInfo, parameters);
		}

		int IDataBackend.ExecuteSQL(string query, object[] parameters)
		{
			return MasterContext.Backend.ExecuteSQL(query, parameters);
		}

		IEnumerable<TResult> IDataBackend.ExecuteSQLEnumerable<TResult>(string query, params object[] parameters)
		{
			return MasterContext.Backend.ExecuteSQLEnumerable<TResult>(query, parameters);
		}

		IQueryable IDataBackend.GetTableQuery<T>(INeoTable table)
		{
			return MasterContext.Backend.GetTableQuery<T>(table);
		}

		bool IDataBackend.IsTableQuery(IQueryable query)
		{
			return MasterContext.Backend.IsTableQuery(query);
		}

		string IDataBackend.GetEntityIdName(Type entityType)
		{
			return MasterContext.Backend.GetEntityIdName(entityType);
		}

		/// <summary>
		/// A null collection is skipped. Each entity's table is found by its runtime type. Inserts
		/// hand over the given instance itself. Changes and deletes locate the master's instance by
		/// EntityId and act on that. No submit is called here.
		/// </summary>
		void IDataBackend.CommitEntities(IEnumerable<IContextEntity> insertedEntities, IEnumerable<ChangedObject> changedEntities, IEnumerable<IContextEntity> deletedEntities)
		{
			if (insertedEntities != null)
				foreach (IContextEntity entity in insertedEntities)
					MasterContext.GetTable(entity.GetType()).InsertOnSubmit(entity);
			if (changedEntities != null)
				foreach (IContextEntity entity in changedEntities)
					MasterContext.GetTable(entity.GetType()).FindEntityById(entity.EntityId, false).Refresh(entity, entity, false);
			if (deletedEntities != null)
				foreach (IContextEntity entity in deletedEntities)
					MasterContext.GetTable(entity.GetType()).DeleteOnSubmit(MasterContext.GetTable(entity.GetType()).FindEntityById(entity.EntityId, false));
		}

		NeoTransactionScope IDataBackend.CreateTransactionScope(NeoContext ctx, TimeSpan timeout)
		{
			return MasterContext.Backend.CreateTransactionScope(ctx, timeout);
		}

		NeoTransactionScope IDataBackend.CreateTransactionScope(NeoContext ctx)
		{
			return MasterContext.Backend.CreateTransactionScope(ctx);
		}

		void IDataBackend.PerformInTransaction(NeoContext ctx, Action action, TimeSpan timeout)
		{
			MasterContext.Backend.PerformInTransaction(ctx, action, timeout);
		}

		void IDataBackend.PerformInTransaction(NeoContext ctx, Action action)
		{
			MasterContext.Backend.PerformInTransaction(ctx, action);
		}

		object IDataBackend.CompileQuery(Expression query)
		{
			return MasterContext.Backend.CompileQuery(query);
		}

		object IDataBackend.ExecuteCompiledQuery(object compiledQuery, object[] args)
		{
			return MasterContext.Backend.ExecuteCompiledQuery(compiledQuery, args);
		}

		#endregion

		/// <summary>
		/// Does nothing, so disposing this backend leaves the master context and its backend
		/// untouched.
		/// </summary>
		public void Dispose() { }

		private NeoContext MasterContext { get; set; }
	}
}
