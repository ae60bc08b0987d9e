/*
 * Runs the data context against an in-memory backend to check value comparison, identity caching
 * and refresh of query results, change tracking and submit, the LINQ to SQL backend's mapping
 * reads, the XML query service, cancelling queued async queries on dispose, and script batching.
 * Most tests call NewContext, which pairs a context with a MemoryBackend seeded with two rows. A
 * test can then edit the store behind the context and read back the commands and commits the
 * backend recorded. The backend hands out new objects on every read, so any instance identity seen
 * across queries comes from the context itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using NeoLinq;
using Xunit;

namespace Tests.Legacy
{
	public class NeoLinqTests
	{
		// An entity as the generated entity classes write them: values set through SetProperty, so
		// the context sees each change; Refresh copies the fresh values.
		public class Item : ContextEntity
		{
			int _pk;
			string _name;
			public int Pk { get => _pk; set => SetProperty(ref _pk, value); }
			public string Name { get => _name; set => SetProperty(ref _name, value); }
			/// <summary>
			/// The context's id for an entity is its primary key, so FindEntityById(2) below
			/// returns the Item whose Pk is 2.
			/// </summary>
			protected override int EntityId { get => Pk; set => Pk = value; }
			protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool autoSyncOnly)
			{
				// Name takes the fresh value only while it still matches the originally loaded
				// one, so a local edit made since loading is kept. In the query test both are "b",
				// so the refresh writes "changed".
				if (NeoCompare.Compare(Name, ((Item)originalEntity).Name))
					Name = ((Item)freshEntity).Name;
			}
		}

		// In-memory store: queries run as LINQ to Objects over rows copied on every read, as a
		// database hands back new objects for each query.
		class MemoryBackend : IDataBackend
		{
			/// <summary>
			/// Tests edit Rows directly. Commands records each SQL text passed to ExecuteSQL, and
			/// Committed keeps every inserted entity in commit order.
			/// </summary>
			public List<Item> Rows = new List<Item>();
			public List<string> Commands = new List<string>();
			public List<IContextEntity> Committed = new List<IContextEntity>();

			/// <summary>
			/// Each read projects the rows into new Item objects, so no query result is ever an
			/// element of Rows, and editing Rows leaves entities the context already holds
			/// untouched.
			/// </summary>
			IQueryable Fresh() => Rows.Select(r => new Item { Pk = r.Pk, Name = r.Name }).AsQueryable();
			public IQueryable GetTableQuery<T>(INeoTable table) where T : class => Fresh();
			/// <summary>
			/// Wraps the expression in a parameterless lambda, then compiles and runs it, so
			/// operators such as Single or FirstOrDefault run as LINQ to Objects over the queryable
			/// from Fresh.
			/// </summary>
			public object Execute(Expression expression) => Expression.Lambda(expression).Compile().DynamicInvoke();
			public string GetEntityIdName(Type entityType) => "Pk";
			public int ExecuteSQL(string query, object[] parameters) { Commands.Add(query); return 0; }
			/// <summary>
			/// Keys follow the rows already stored and committed: with the two seeded rows and
			/// nothing committed, the first insert gets 2 + 0 + 1 = 3. The key is set before
			/// AddRange, so the item does not count itself.
			/// </summary>
			public void CommitEntities(IEnumerable<IContextEntity> inserted, IEnumerable<ChangedObject> changed, IEnumerable<IContextEntity> deleted)
			{
				// The database gives each new row its key.
				foreach (Item item in inserted)
					item.Pk = Rows.Count + Committed.Count + 1;
				Committed.AddRange(inserted);
			}
			public void Dispose() { }

			public event Action<string> InfoMessage { add { } remove { } }
			public string ConnectionString => "";
			public TextWriter Log { get; set; }
			/// <summary>
			/// The remaining members return fixed values, throw NotSupportedException or run the
			/// given action directly, so a context path that needs one of the throwing members
			/// fails.
			/// </summary>
			public string GetCommandText(IQueryable query) => throw new NotSupportedException();
			public IEnumerable<RowMapping<T>> GetRowMappings<T>() where T : class, IContextEntity => throw new NotSupportedException();
			public string GetEntityTypeNameByTableName(string tableName) => null;
			public string GetTableNameByEntityTypeName(string typeName) => null;
			public List<Type> GetTableTypes() => new List<Type> { typeof(Item) };
			public object ExecuteMethodCall(MethodInfo methodInfo, object[] parameters) => throw new NotSupportedException();
			public T ExecuteMethodCallScalar<T>(MethodInfo methodInfo, object[] parameters) => throw new NotSupportedException();
			public IEnumerable<T> ExecuteMethodCallEnumerable<T>(MethodInfo methodInfo, object[] parameters) => throw new NotSupportedException();
			public IQueryable<T> CreateMethodCallQuery<T>(MethodInfo methodInfo, object[] parameters) => throw new NotSupportedException();
			public IEnumerable<TResult> ExecuteSQLEnumerable<TResult>(string query, params object[] parameters) => throw new NotSupportedException();
			public bool IsTableQuery(IQueryable query) => false;
			public NeoTransactionScope CreateTransactionScope(NeoContext ctx, TimeSpan timeout) => throw new NotSupportedException();
			public NeoTransactionScope CreateTransactionScope(NeoContext ctx) => throw new NotSupportedException();
			/// <summary>
			/// Runs the action inline with no transaction around it, whatever the timeout.
			/// </summary>
			public void PerformInTransaction(NeoContext ctx, Action action, TimeSpan timeout) => action();
			public void PerformInTransaction(NeoContext ctx, Action action) => action();
			public object CompileQuery(Expression query) => throw new NotSupportedException();
			public object ExecuteCompiledQuery(object compiledQuery, object[] args) => throw new NotSupportedException();
		}

		/// <summary>
		/// Returns the backend along with the context so a test can change its rows and inspect
		/// what it recorded; the seed is Pk 1 named "a" and Pk 2 named "b".
		/// </summary>
		static (NeoContext, MemoryBackend) NewContext()
		{
			var backend = new MemoryBackend();
			backend.Rows.Add(new Item { Pk = 1, Name = "a" });
			backend.Rows.Add(new Item { Pk = 2, Name = "b" });
			return (new NeoContext(backend), backend);
		}

		[Fact]
		public void Compare_TellsNullFromDefaultAndComparesArrayContents()
		{
			// Nullable values are not equated with their defaults: null against 0 or against the
			// minimum date is false, while two nulls are equal. Byte arrays compare by content,
			// and an empty array differs from null.
			Assert.False(NeoCompare.Compare((long?)null, 0));
			Assert.True(NeoCompare.Compare((long?)null, (long?)null));
			Assert.False(NeoCompare.Compare((DateTime?)null, DateTime.MinValue));
			Assert.True(NeoCompare.Compare(new byte[] { 1, 2 }, new byte[] { 1, 2 }));
			Assert.False(NeoCompare.Compare(new byte[0], null));
			Assert.False(NeoCompare.Compare<Guid>(null, Guid.Empty));
		}

		[Fact]
		public void Query_ReturnsTheCachedInstanceAndRefreshUpdatesIt()
		{
			var (ctx, backend) = NewContext();
			var table = ctx.GetTable<Item>();
			// The first query loads row 2. The id lookup and a second query must return that very
			// instance, although the backend built a new object each time.
			Item first = table.Where(i => i.Name == "b").Single();
			Assert.Same(first, table.FindEntityById(2));
			Assert.Same(first, table.Where(i => i.Pk == 2).Single());

			// Changing the store alone is not seen, because the plain query still returns the
			// cached instance holding "b". Only Refresh copies "changed" into that same instance,
			// through Item.Refresh.
			backend.Rows[1].Name = "changed";
			Assert.Equal("b", table.Single(i => i.Pk == 2).Name);
			Assert.Same(first, table.Where(i => i.Pk == 2).Refresh().Single());
			Assert.Equal("changed", first.Name);
			Assert.NotSame(first, table.Where(i => i.Pk == 2).WithoutCaching().Single());
		}

		[Fact]
		public void CacheModeHelpers_RefuseQueriesNotOfNeoLinq()
		{
			// Refresh applies only to queries built on the context's tables; a LINQ to Objects
			// queryable throws InvalidOperationException.
			Assert.Throws<InvalidOperationException>(() => new[] { new Item() }.AsQueryable().Refresh());
		}

		[Fact]
		public void Changes_AreTrackedRejectedAndSubmitted()
		{
			var (ctx, backend) = NewContext();
			var table = ctx.GetTable<Item>();
			Item item = table.FindEntityById(1);
			// One property set counts as one changed entity. RejectChanges restores the loaded
			// value and empties the change count.
			item.Name = "x";
			Assert.Equal(1, ctx.GetChangedEntitiesCount());
			ctx.RejectChanges();
			Assert.Equal("a", item.Name);
			Assert.Equal(0, ctx.GetChangedEntitiesCount());

			var added = new Item { Name = "new" };
			table.InsertOnSubmit(added);
			// After submit, the inserted item is the only object committed and the inserted count
			// is back to zero.
			ctx.SubmitChanges();
			Assert.Same(added, Assert.Single(backend.Committed));
			Assert.Equal(0, ctx.GetInsertedEntitiesCount());

			ctx.ReadOnly = true;
			Assert.Throws<InvalidOperationException>(() => ctx.SubmitChanges());
		}

		[Fact]
		public void LinqToSqlBackend_ReadsTablesAndKeysFromTheMappingWithoutAServer()
		{
			// A LINQ to SQL mapping with one table whose Pk column is the database-generated
			// primary key, plus a plain Name column.
			string mapping = "<Database Name=\"Test\" xmlns=\"http://schemas.microsoft.com/linqtosql/mapping/2007\">" +
				"<Table Name=\"dbo.Item\" Member=\"Items\"><Type Name=\"" + typeof(Item).FullName + "\">" +
				"<Column Name=\"Pk\" Member=\"Pk\" IsPrimaryKey=\"true\" IsDbGenerated=\"true\" AutoSync=\"OnInsert\" />" +
				"<Column Name=\"Name\" Member=\"Name\" /></Type></Table></Database>";
			// Created through reflection so the tests need no System.Data.Linq reference.
			Type backendType = typeof(NeoContext).Assembly.GetType("NeoLinq.Backends.LinqToSqlBackend");
			// The backend gets a connection string with a random catalog name, the mapping, the
			// context type and null; the assertions only read what the mapping holds.
			using (var data = (IDataBackend)Activator.CreateInstance(backendType, "Data Source=127.0.0.1;Initial Catalog=Mapping" + Guid.NewGuid().ToString("N"), mapping, typeof(NeoContext), null))
			{
				// Table and type names map both ways, and the key member comes from the column
				// marked IsPrimaryKey.
				Assert.Equal(typeof(Item).FullName, data.GetEntityTypeNameByTableName("dbo.Item"));
				Assert.Equal("dbo.Item", data.GetTableNameByEntityTypeName(typeof(Item).FullName));
				Assert.Equal("Pk", data.GetEntityIdName(typeof(Item)));
				// A query's call of the context's table getter becomes the backend's getter.
				var visitor = (ExpressionVisitor)backendType.GetField("_visitor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(data);
				// A call of GetTable<Item>() on a null context constant would throw if run as it
				// is, so getting an IQueryable<Item> from the compiled lambda shows the visitor
				// replaced that call.
				var getTable = Expression.Call(Expression.Constant(null, typeof(NeoContext)), typeof(NeoContext).GetMethod("GetTable", Type.EmptyTypes).MakeGenericMethod(typeof(Item)));
				Assert.IsAssignableFrom<IQueryable<Item>>(Expression.Lambda(visitor.Visit(getTable)).Compile().DynamicInvoke());
			}
		}

		[Fact]
		public void QueryService_SerializesEachRowOfAnEnumerableQuery()
		{
			var (ctx, backend) = NewContext();
			// A bare Table element names the entity type. ExecuteEnumerableQuery returns one
			// string per row, and the second row's text holds the name "b" as element content.
			var xml = new XElement("Query", new XElement("Table", new XAttribute("Type", typeof(Item).FullName)));
			var rows = (List<string>)((IQueryService)ctx).ExecuteEnumerableQuery(xml);
			Assert.Equal(2, rows.Count);
			Assert.Contains(">b<", rows[1]);
			// With the store empty, a FirstOrDefault call whose argument is the same table query
			// returns null instead of throwing.
			backend.Rows.Clear();
			var first = new XElement("Call", new XAttribute("Type", typeof(Queryable).FullName), new XAttribute("Method", "FirstOrDefault"),
				new XAttribute("GenericArguments", typeof(Item).FullName), new XElement("Arguments", xml.Elements()));
			Assert.Null(((IQueryService)ctx).ExecuteQuery(first));
		}

		class ThreadContext : NeoContext
		{
			/// <summary>
			/// Starting the query thread in the constructor lets ExecuteAsync queue its work on
			/// that thread.
			/// </summary>
			public ThreadContext(IDataBackend backend) : base(backend) { StartQueryThread(backend); }
		}

		/// <summary>
		/// Sets the event for the first row it is called on, then blocks 200 ms per row, which
		/// keeps the query thread busy.
		/// </summary>
		static bool Slow(ManualResetEventSlim started) { started.Set(); Thread.Sleep(200); return true; }

		[Fact]
		public async Task Dispose_CancelsAsyncQueriesStillQueued()
		{
			var (_, backend) = NewContext();
			var ctx = new ThreadContext(backend);
			var table = ctx.GetTable<Item>();
			var started = new ManualResetEventSlim();
			_ = table.Where(i => Slow(started)).ExecuteAsync();
			// Waiting until the slow query has started ensures the next two are queued behind it
			// rather than run first.
			started.Wait();
			// The continuation turns the pair into whether it ended cancelled, so a fault or a
			// normal finish yields false.
			var queued = Task.WhenAll(table.Where(i => true).ExecuteAsync(), table.Where(i => true).ExecuteAsync()).ContinueWith(t => t.IsCanceled);
			ctx.Dispose();
			// The 3 s delay bounds the wait: if Dispose left the queued queries hanging, the delay
			// task wins and this assert fails.
			Assert.Same(queued, await Task.WhenAny(queued, Task.Delay(3000)));
			Assert.True(await queued);
		}

		[Fact]
		public void ExecuteScript_RunsEachBatchBetweenGoLines()
		{
			var (ctx, backend) = NewContext();
			// The go line is recognised despite the spaces around it and is not sent itself; each
			// batch is sent with a trailing Environment.NewLine.
			ctx.ExecuteScript("A\n go \nB");
			Assert.Equal(new[] { "A" + Environment.NewLine, "B" + Environment.NewLine }, backend.Commands);
		}
	}
}
