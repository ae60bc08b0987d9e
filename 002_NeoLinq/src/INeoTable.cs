using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace NeoLinq
{
	/// <summary>
	/// The untyped face of a NeoTable&lt;TEntity&gt;.
	/// </summary>
	public interface INeoTable
	{
		NeoContext Context { get; }
		string FullTableName { get; }
		string TableName { get; }
		IContextEntity FindEntityById(int id, bool onlyCached);
		void Attach(IContextEntity entity);
		void Attach(IContextEntity entity, IContextEntity original);
		void Detach(IContextEntity entity);
		void DeleteOnSubmit(IContextEntity entity);
		void DeleteAllOnSubmit(IEnumerable entities);
		void InsertOnSubmit(IContextEntity entity);
		void InsertAllOnSubmit(IEnumerable entities);
		void ResetEntity(IContextEntity entity);
	}

	/// <summary>
	/// What the context itself needs of its tables: the cache, the change lists and the root query
	/// expressions.
	/// </summary>
	internal interface IInternalNeoTable : INeoTable
	{
		ITableCache Cache { get; }
		ConstantExpression GetTableExpression();
		ConstantExpression GetQueryThreadTableExpression();
		void DetachAll();
		void ReportEntityPropertyChange(IContextEntity entity);
		IEnumerable<ChangedObject> GetChangedEntities();
		IEnumerable<IContextEntity> GetDeletedEntities();
		void CommitChanges();
		void RejectChanges();
		void RefreshEntity(IContextEntity source, IContextEntity destination, bool keepChanges);
	}

	/// <summary>
	/// Holds the entities a table has loaded, one per EntityId.
	/// </summary>
	public interface ITableCache : IEnumerable<IContextEntity>
	{
		bool IsCached(int id);
		IContextEntity GetItem(int id);
		void Add(IContextEntity entity);
		void Remove(IContextEntity entity);
		int ItemCount { get; }
	}
}
