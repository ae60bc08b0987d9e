using System.Collections.Generic;
using System.Xml.Linq;

namespace NeoLinq
{
	/// <summary>
	/// Runs queries sent as serialized expressions and answers with serialized results.
	/// </summary>
	public interface IQueryService
	{
		object ExecuteQuery(XElement xml);
		object ExecuteEnumerableQuery(XElement xml);
		void CommitEntities(IEnumerable<IContextEntity> insertedEntities, IEnumerable<ChangedObject> changedEntities, IEnumerable<IContextEntity> deletedEntities);
		string GetEntityTypeNameByTableName(string tableName);
		string GetTableNameByEntityTypeName(string typeName);
		string GetEntityIdName(string entityTypeName);
	}

	/// <summary>
	/// Hooks a NeoContext calls around the submit of an inserted or changed entity.
	/// </summary>
	public interface IValidateEntity
	{
		void BeforeInsert();
		void BeforeUpdate();
		void AfterInsert();
		void AfterUpdate();
	}

	/// <summary>
	/// A query that can hand back its result as a list.
	/// </summary>
	public interface INeoQueryList
	{
		System.Collections.IList GetResultAsList();
	}

	public enum QueryCacheMode
	{
		WithCache,
		WithoutCache,
		RefreshCache
	}

	public enum QueryThreadMode
	{
		Normal,
		CancelIfPending,
		ReplacePending
	}

	public enum ContextMode
	{
		RW,
		ReadOnly,
		ReadOnlyWithoutAttach
	}
}
