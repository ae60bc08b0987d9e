/*
 * Checks node snapshots: changes since a version, type filters that include derived
 * configurations, casting a node to another configuration type, and the ordering of tree paths.
 * The Node helper derives a node's parent and tree path from the parent id. Snapshot gives a
 * server root with three children, one of them deleted.
 */
using System.Linq;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Node.Snapshot;
using Xunit;

namespace Tests.Driver.Nodes
{
    public class NodeSnapshotTests
    {
        public class Server { }
        public class Door { public string Id { get; set; } }
        public class Reader : Door { }

        /// <summary>
        /// A node with a parent gets the tree path /1/pk/ and one without gets /1/; every node is
        /// enabled.
        /// </summary>
        internal static UnisonNode Node<T>(T data, int pk, int? parent, long version, long createVersion = 1, bool deleted = false)
        {
            return new UnisonNode<T>(data)
            {
                Pk = pk, Name = "n" + pk, Parent = parent.HasValue ? new NodeIdentifier(parent.Value) : null,
                TreePath = parent.HasValue ? "/1/" + pk + "/" : "/1/", Version = version, CreateVersion = createVersion, IsDeleted = deleted, Enabled = true
            };
        }

        private static NodeSnapshot Snapshot()
        {
            return new NodeSnapshot(Node(new Server(), 1, null, 1), new[]
            {
                Node(new Server(), 1, null, 1),
                Node(new Door { Id = "d2" }, 2, 1, 2),
                Node(new Reader { Id = "r3" }, 3, 1, 3),
                Node(new Door { Id = "d4" }, 4, 1, 4, deleted: true),
            }, 0);
        }

        [Fact]
        public void ChangesSinceVersionClassifiesAddedUpdatedDeletedAndCarriesTheVersion()
        {
            var source = Snapshot();
            // The derived snapshot updates node 2 to version 6 and adds node 5, created at version
            // 7.
            var snapshot = new NodeSnapshot(source, new[] { Node(new Door { Id = "d2" }, 2, 1, 6, createVersion: 2), Node(new Door(), 5, 1, 7, createVersion: 7) });

            // Trace against version 3: node 2 changed at 6 but was created at 2, so it is Updated;
            // node 5 was created at 7, so it is Added; deleted node 4 is at version 4, so it is
            // Deleted. Nodes 1 and 3, at versions up to 3, are left out, and the change set
            // carries the highest version, 7.
            var changes = snapshot.ChangesSinceVersion(3);

            Assert.Equal(7, changes.Version);
            Assert.Equal(NodeChangeType.Updated, changes.Single(c => c.Node.Pk == 2).ChangeType);
            Assert.Equal(NodeChangeType.Deleted, changes.Single(c => c.Node.Pk == 4).ChangeType);
            Assert.Equal(NodeChangeType.Added, changes.Single(c => c.Node.Pk == 5).ChangeType);
            Assert.Equal(3, changes.Count);
            // Nothing changed after version 7, so the result is empty.
            Assert.Empty(snapshot.ChangesSinceVersion(7));
            // The source snapshot keeps its own nodes.
            Assert.Equal(new[] { 1L, 2, 3, 4 }, source.Select(n => n.Version).OrderBy(v => v));
        }

        [Fact]
        public void WithTypeIncludesDerivedConfigurationsAndSkipsDeletedUnlessAsked()
        {
            var snapshot = Snapshot();

            // A Reader counts as a Door, so r3 is included; the deleted d4 appears only when asked
            // for, which gives three.
            Assert.Equal(new[] { "d2", "r3" }, snapshot.WithType<Door>().Select(n => n.PropertyData.Id).OrderBy(i => i));
            Assert.Equal(3, snapshot.WithType<Door>(true).Count());
            // The siblings of node 2 exclude node 2 itself unless the second argument is true.
            Assert.Equal(new[] { 3 }, snapshot.SiblingsWithType<Door>(new NodeIdentifier(2)).Select(n => n.Pk));
            Assert.Equal(new[] { 2, 3 }, snapshot.SiblingsWithType<Door>(new NodeIdentifier(2), true).Select(n => n.Pk).OrderBy(p => p));
        }

        [Fact]
        public void CastOrCloneToReturnsNullForAnotherConfigurationType()
        {
            var reader = Node(new Reader { Id = "r" }, 3, 1, 3);

            // A Reader node viewed as a Door keeps its pk and data; Server is unrelated to Reader,
            // so that cast gives null.
            var door = reader.CastOrCloneTo<Door>();

            Assert.Equal(3, door.Pk);
            Assert.Equal("r", door.PropertyData.Id);
            Assert.Null(reader.CastOrCloneTo<Server>());
        }

        /// <summary>
        /// Only the tree path varies, so Compare is tested on the path alone.
        /// </summary>
        private static NodeEssence Essence(string treePath) => new NodeEssence(1, 1, treePath, true, false, false, 1);

        [Fact]
        public void CompareOrdersTreePathsBySegmentWithParentsFirst()
        {
            // Segments compare as numbers: a parent sorts before its child, 10 sorts after 2
            // although "10" comes first as text, and the root "/" sorts first.
            Assert.Equal(-1, NodeEssence.Compare(Essence("/1/"), Essence("/1/2/")));
            Assert.Equal(1, NodeEssence.Compare(Essence("/1/10/"), Essence("/1/2/")));
            Assert.Equal(-1, NodeEssence.Compare(Essence("/"), Essence("/1/")));
            Assert.Equal(0, NodeEssence.Compare(Essence("/1/2/"), Essence("/1/2/")));
        }
    }
}
