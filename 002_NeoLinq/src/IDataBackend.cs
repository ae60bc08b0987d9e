/*
 * The contract between a NeoContext and the store beneath it. Queries arrive as LINQ expressions
 * or raw SQL text. Mapped procedures and functions arrive as a MethodInfo plus an argument array.
 * A submit arrives as three separate lists of inserted, changed and deleted entities. The backend
 * also translates table names and entity type names in both directions, names the id member of an
 * entity type, and creates transactions and compiled queries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace NeoLinq
{
	/// <summary>
	/// The store a NeoContext runs its queries, method calls and submits against.
	/// </summary>
	public interface IDataBackend : IDisposable
	{
		event Action<string> InfoMessage;
		string ConnectionString { get; }
		TextWriter Log { get; set; }
		string GetCommandText(IQueryable query);
		IEnumerable<RowMapping<T>> GetRowMappings<T>() where T : class, IContextEntity;
		string GetEntityTypeNameByTableName(string tableName);
		string GetTableNameByEntityTypeName(string typeName);
		List<Type> GetTableTypes();
		object Execute(Expression expression);
		object ExecuteMethodCall(MethodInfo methodInfo, object[] parameters);
		T ExecuteMethodCallScalar<T>(MethodInfo methodInfo, object[] parameters);
		IEnumerable<T> ExecuteMethodCallEnumerable<T>(MethodInfo methodInfo, object[] parameters);
		IQueryable<T> CreateMethodCallQuery<T>(MethodInfo methodInfo, object[] parameters);
		int ExecuteSQL(string query, object[] parameters);
		IEnumerable<TResult> ExecuteSQLEnumerable<TResult>(string query, params object[] parameters);
		IQueryable GetTableQuery<T>(INeoTable table) where T : class;
		bool IsTableQuery(IQueryable query);
		string GetEntityIdName(Type entityType);
		void CommitEntities(IEnumerable<IContextEntity> insertedEntities, IEnumerable<ChangedObject> changedEntities, IEnumerable<IContextEntity> deletedEntities);
		NeoTransactionScope CreateTransactionScope(NeoContext ctx, TimeSpan timeout);
		NeoTransactionScope CreateTransactionScope(NeoContext ctx);
		void PerformInTransaction(NeoContext ctx, Action action, TimeSpan timeout);
		void PerformInTransaction(NeoContext ctx, Action action);
		/// <summary>
		/// CompileQuery returns a plain object, and ExecuteCompiledQuery must be given that same
		/// object back together with the argument values for one run.
		/// </summary>
		object CompileQuery(Expression query);
		object ExecuteCompiledQuery(object compiledQuery, object[] args);
	}
}
