/*
 * Runs the processor's private reference step on one node detail whose immutable property points
 * to a profile the data store does not hold. The type resolver fake answers three methods by name
 * and returns null for the rest, and the id resolver hands back its first argument. The test then
 * checks that the stored reference is kept and that the report lists one dirty property.
 */
using System.Collections.Generic;
using System.Reflection;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Driver.Loading;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Node.Generate;
using Solrovia.Unison.Driver.Node.Generate.Reporting;
using Solrovia.Unison.Model.Entities;
using Tests.Modules;
using Tests.Ssms;
using Xunit;

namespace Tests.Driver.Nodes
{
    public class GenerateProcessorTests
    {
        public class Door { public int Profile { get; set; } }

        [Fact]
        public void AnUnknownProfileOnAnImmutablePropertyIsDirtyAndKeepsTheStoredReference()
        {
            var prop = typeof(Door).GetProperty(nameof(Door.Profile));
            // The resolver reports Profile as the only described property, a card profile
            // decoration whose calls all answer null, and property id 7.
            var types = Fake<IUnisonTypeResolver>.Of((m, a) =>
                m.Name == "PropertyDescriptionInfosForType" ? new[] { prop }
                : m.Name == "PropertyCardProfileData" ? Fake<ICardProfileRelationDecoration>.Of((d, da) => null)
                : m.Name == "ResolvePropertyId" ? (object)7 : null);
            // The stored reference under owner node 5 and local type 7 points to profile 1, which
            // exists; the new configuration asks for profile 9, which does not.
            var stored = new NodeReference { Pk = 10, OwnerNode_fk = 5, LocalType = 7, ReferencePK = 1, Node = new Node { TreePath = "/3/5/" } };
            var data = new FakeUnisonData().With(new CardProfile { Pk = 1 }).With(stored);
            var detail = new GenerationNodeDetail(null, new Door { Profile = 9 }, new UnisonNode<Door>(new Door { Profile = 1 }) { Pk = 5 })
                { ProcessedNode = new Node { Pk = 5 } };
            // Marking Profile immutable is what makes the unknown value dirty instead of replacing
            // the stored reference.
            detail.Immutables.Add(prop);
            var report = new GenerateReportBuilder();
            var processor = new GenerateProcessor(data, types, null, Fake<IIdResolver>.Of((m, a) => a[0]), null, report, new NullLog(), null);

            // ProcessReferences is private, so it is invoked through reflection with the tree path
            // prefix and the single detail.
            typeof(GenerateProcessor).GetMethod("ProcessReferences", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(processor, new object[] { "/3/", new List<GenerationNodeDetail> { detail } });

            Assert.False(stored.IsDeleted);
            Assert.Single(report.Build().DirtyProperties);
        }
    }
}
