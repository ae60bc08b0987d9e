/*
 * Covers parts of the legacy device layer: the node cache's forward and reverse lookups, the dates
 * a recurring special day yields inside a range, reading a stored serialized parameter, a compiled
 * field getter on a boxed struct, the main context's table mapping, and refusal of an unverified
 * licence. NumberCache answers the cache's lookups from a dictionary the test fills and counts the
 * forward ones, so a test can tell a cache hit from a fresh lookup. NewNode supplies the nodes
 * with a chosen id and deleted flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NeoLinq;
using Solrovia.Licensing;
using Solrovia.Unison.Abstractions.Enums;
using WELNETEC.DataAccessLayer;
using WELNETEC.Devices;
using WELNETEC.Licensing;
using Xunit;

namespace Tests.Legacy
{
	public class WelnetecTests
	{
		/// <summary>
		/// Every device handler is empty or returns a fixed answer; the device serves only as the
		/// cache's owner.
		/// </summary>
		class TestDevice : BaseDevice
		{
			internal override void HandleOnNodeConfigAction(Node pNode, List<int> pChangedDescIDs) { }
			internal override void HandleOnInitNode(Node pNode, bool bGenerating) { }
			internal override ChildNodeRunMode HandleOnStartNode(Node pNode) => ChildNodeRunMode.Automatic;
			internal override ChildNodeRunMode HandleOnStopNode(Node pNode) => ChildNodeRunMode.Automatic;
			internal override string HandleGetNodeCreateAnswer(Node pParentNode, NodeType pChildNodeType) => null;
			protected override string GetDeviceTypeName() => "Test";
			protected override void SetupDeviceType() { }
			protected override void CheckRegistration() { }
			internal override void HandleSync(Node pParentNode) { }
			internal override bool ShouldSync(Node pParentNode) => false;
		}

		// A cache keyed by an external number, looked up in a map the test fills.
		class NumberCache : BaseNodeCache<int, Node>
		{
			public readonly Dictionary<int, Node> Store = new Dictionary<int, Node>();
			public int Lookups;
			public NumberCache(BaseDevice device) : base(device) { }
			/// <summary>
			/// Each call counts, whether or not the key is found; a missing key yields a null node.
			/// </summary>
			protected override Node LookupNode(int key) { Lookups++; Store.TryGetValue(key, out var node); return node; }
			protected override bool ReverseLookup(Node node, out int key)
			{
				// Matching is by reference, so another node with the same content is not found;
				// with no match the key is 0 and the result is false.
				foreach (var pair in Store)
					if (pair.Value == node) { key = pair.Key; return true; }
				key = 0;
				return false;
			}
			/// <summary>
			/// The cached element is the node itself, so GetNode hands back the stored instance.
			/// </summary>
			protected override Node CreateElement(int key, Node node) => node;
			protected override Node GetNodeFromElement(Node element) => element;
		}

		// A saved owner whose one parameter holds serialized text.
		class SerializedOwner : IPPageObject
		{
			/// <summary>
			/// One description and one value share DescID 1, and the value is serialized text.
			/// </summary>
			public IEnumerable<IParamDescObject> GetParamDescs(WELNETEC4Main pDB) => new[] { new MethodParamDesc { DescID = 1, DataType = ParamDescType.Placeholder } };
			public IEnumerable<ParamData> GetParams(WELNETEC4Main pDB) => new[] { new ParamData { DescID = 1, Value = "<int>4</int>" } };
			public void SetParam(WELNETEC4Main pDB, int iDescID, string strValue) { }
			public PPageData<T> GetPropertyPageData<T>(WELNETEC4Main pDB) where T : struct => null;
			public string GetPPageURL(WELNETEC4Main pDB) => null;
			public bool HasPPageData(WELNETEC4Main pDB) => true;
			public int GetPk() => 1;
			public PPageReportLink ReportLink => null;
		}

		struct Pair { public int A, B; }

		static Node NewNode(int pk, bool deleted = false)
		{
			var node = new Node();
			((IContextEntity)node).EntityId = pk;
			// IsDeleted is set through reflection rather than by a property assignment.
			typeof(Node).GetProperty(nameof(Node.IsDeleted)).SetValue(node, deleted);
			return node;
		}

		[Fact]
		public void NodeCache_CachesFoundNodesButNotDeletedOnes()
		{
			var cache = new NumberCache(new TestDevice());
			Node live = NewNode(1), deleted = NewNode(2, true);
			cache.Store[10] = live;
			cache.Store[20] = deleted;

			// Lookups trace: key 10 is looked up once and then served from the cache (count 1),
			// while the deleted node under 20 is looked up on each of its two calls (counts 2 and
			// 3), giving 3.
			Assert.Same(live, cache.GetNode(10));
			Assert.Same(live, cache.GetNode(10));
			Assert.Same(deleted, cache.TryGetNode(20));
			Assert.Same(deleted, cache.TryGetNode(20));
			Assert.Equal(3, cache.Lookups);
			// A missing key gives null from TryGetNode but KeyNotFoundException from GetNode.
			Assert.Null(cache.TryGetNode(30));
			Assert.Throws<KeyNotFoundException>(() => cache.GetNode(30));
		}

		[Fact]
		public void NodeCache_FindsKeysOfNodesAndForgetsRemovedOnes()
		{
			var cache = new NumberCache(new TestDevice());
			Node node = NewNode(1);
			cache.Store[10] = node;

			Assert.Equal(10, cache.GetKeyFromNode(node));
			// RemoveNode reports true only for the first removal. A node that is in neither the
			// cache nor Store has no key, so GetKeyFromNode throws.
			Assert.True(cache.RemoveNode(node));
			Assert.False(cache.RemoveNode(node));
			Assert.Throws<KeyNotFoundException>(() => cache.GetKeyFromNode(NewNode(2)));
		}

		[Fact]
		public void NodeCache_TryGetKeyOfNodeWhoseKeyIsCachedForAnotherNode()
		{
			var cache = new NumberCache(new TestDevice());
			Node old = NewNode(1), replacement = NewNode(2);
			cache.Store[10] = old;
			Assert.Same(old, cache.GetNode(10));
			// Store now gives key 10 to the replacement while the cache still holds the old node
			// for 10, and the reverse lookup must still report 10 for the replacement.
			cache.Store[10] = replacement;

			Assert.True(cache.TryGetKeyFromNode(replacement, out int key));
			Assert.Equal(10, key);
		}

		[Fact]
		public void SpecialDayDates_StayInsideTheRange()
		{
			var day = new SpecialDay { NextDate = new DateTime(2024, 6, 15), Recurring = SpecialDayRecurringType.Monthly };

			// Called as an extension on a null table reference; the monthly day is expanded across
			// the range, and the dates are sorted for comparison.
			var dates = ((DatastoreTable<SpecialDay>)null)
				.GetSpecialDayDates(day, new DateTime(2024, 5, 1), new DateTime(2024, 7, 1))
				.OrderBy(d => d).ToList();

			// The range holds two occurrences, the month before the next date and the next date
			// itself; the one after the end is left out.
			Assert.Equal(new[] { new DateTime(2024, 5, 15), new DateTime(2024, 6, 15) }, dates);
		}

		[Fact]
		public void PPageData_ReadsStoredSerializedParameters()
		{
			// With a null context, the owner's stored text comes back unchanged for description 1.
			Assert.Equal("<int>4</int>", new PPageData(null, new SerializedOwner()).GetParam(1));
		}

		[Fact]
		public void ReflectionHelper_ReadsAFieldOfABoxedStruct()
		{
			// The delegate takes the struct boxed as object and returns the value of B, which is
			// 7, not A.
			Assert.Equal(7, WELNETEC.ReflectionHelper.CreateGetFieldDelegate(typeof(Pair), typeof(Pair).GetField("B"))(new Pair { A = 3, B = 7 }));
		}

		[Fact]
		public void MainMapping_MapsEveryTableAndProcedureOfTheContext()
		{
			// Building the backend reads the mapping resource against the entity classes and the
			// procedure signatures; no connection is opened.
			using (var ctx = WELNETEC4Main.NewContext("Data Source=127.0.0.1;Initial Catalog=MappingTest", "Tests", false))
			{
				// For every table property of the context, the table name is the entity type's
				// name under dbo, and its row mappings are not empty.
				foreach (var property in typeof(WELNETEC4Main).GetProperties().Where(p => typeof(INeoTable).IsAssignableFrom(p.PropertyType)))
				{
					Type entityType = property.PropertyType.GetGenericArguments()[0];
					var table = (INeoTable)property.GetValue(ctx);
					Assert.Equal("dbo." + entityType.Name, table.FullTableName);
					var rows = (System.Collections.IEnumerable)typeof(WELNETEC4Main).GetMethod(nameof(WELNETEC4Main.GetRowMappings)).MakeGenericMethod(entityType).Invoke(ctx, null);
					Assert.NotEmpty(rows);
				}
			}
		}

		[Fact]
		public void LicenceTools_RefuseALicenceThatIsNotVerified()
		{
			// A licence serialized straight from a new object carries no verification, so reading
			// it gives Invalid status, and the limit check throws LicenseException.
			var license = new License(LicenseType.Normal) { FacilityName = "Test site" };
			var text = new System.Text.StringBuilder();
			using (var writer = System.Xml.XmlWriter.Create(text))
				new System.Runtime.Serialization.DataContractSerializer(typeof(License)).WriteObject(writer, license);
			License read = UnisonLicensingTools.ReadLicense(text.ToString());

			Assert.Equal(LicenseStatus.Invalid, read.Status);
			Assert.Throws<LicenseException>(() => UnisonLicensingTools.ValidateLicenseLimits(null, null, false, read));
		}
	}
}
