/*
 * Checks the shared driver schema: command ids in the reserved schema, validation errors raised
 * while a schema is built, command link lookup by plain and by generic types, and macro condition
 * trees surviving XML serialization. DuplicateIdBuilder feeds DriverSchemaWriter a schema that
 * breaks the unique id rule, and the reporter's action collects the messages so they can be
 * checked after the build fails.
 */
using Solrovia.Unison.Common.Macros;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Common.Reserved.Command;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.Schema.Decoration;
using System;
using System.Collections.Generic;
using Xunit;

namespace Tests.Common
{
    public class SchemaTests
    {
        public class TestRoot { }
        public class TestDoor { }

        private class TestInfo : IDriverInfo
        {
            public Guid Id => new Guid("5A1E2C3D-0000-4000-8000-000000000001");
            public string Name => "Test";
        }

        /// <summary>Two node types sharing one id.</summary>
        private class DuplicateIdBuilder : IDriverSchemaBuilder
        {
            public void Build(IDriverSchemaWriter writer)
            {
                // Both node types set NodeTypeId 1, and only the first is marked as the root.
                writer.NodeType<TestRoot>().Details.Detail(d => d.IsRoot, true).Detail(d => d.NodeTypeId, 1).Detail(d => d.Name, "Root");
                writer.NodeType<TestDoor>().Details.Detail(d => d.NodeTypeId, 1).Detail(d => d.Name, "Door");
            }
        }

        [Fact]
        public void ReservedSchemaHoldsTheReservedCommands()
        {
            var schema = ReservedDriver.DriverSchema;
            // These command ids and this command property id are fixed by the reserved schema.
            Assert.Equal(16, schema.GetCommandId<DisarmDefault>());
            Assert.Equal(10, schema.GetCommandId<CardWizard>());
            Assert.Equal(0, schema.GetCommandPropertyId<DisarmCustom>(c => c.EventPkList));
        }

        /// <summary>
        /// A schema that validates is built by 014's SsmsSchemaBuildsAndValidates; this one breaks a rule.
        /// </summary>
        [Fact]
        public void BuildValidatesTheSchema()
        {
            var errors = new List<string>();
            // The reporter's error action appends each message to the list, so the messages remain
            // readable after Build throws.
            var writer = new DriverSchemaWriter(new DuplicateIdBuilder(), new TestInfo(), new ValidationReporter { ReportErrorAction = errors.Add });

            // Building with validation on throws, and the reported error names the second type
            // with the repeated id.
            Assert.Throws<DriverConfigurationValidationException>(() => writer.Build(true));
            Assert.Contains(errors, e => e.Contains("<TestDoor> has a non-unique Id <1>"));
        }

        [Fact]
        public void CommandLinkAddedPlainIsTheOneTheTypedLookupGives()
        {
            var links = new CommandLinkRepository();
            // A link registered with Type objects is found by the generic lookup, keeps its
            // compared value 3 and is the repository's only entry.
            links.Add(new CommandLink(typeof(DisarmDefault), typeof(TestDoor)) { ComparedValue = 3 });

            var link = links.GetOrDefault<DisarmDefault, TestDoor>();

            Assert.Equal(3, link.ComparedValue);
            Assert.Same(link, Assert.Single(links));
        }

        [Fact]
        public void MacroConditionsRoundTripThroughXml()
        {
            var inner = new OrMacroCondition();
            inner.ReplaceConditions(new List<IMacroCondition>
            {
                new RawCondition { Source = new MacroTarget { TargetType = TargetType.NodeType, InstanceId = "7", InstancePropertyId = "300", InstanceType = "Door" }, Comparison = MacroConditionComparison.Equal, ComparisonValue = "1" }
            });
            var root = new AndMacroCondition();
            root.ReplaceConditions(new List<IMacroCondition> { inner });

            // An And condition holding an Or condition with one raw condition is serialized and
            // read back; the result keeps the outer type, and SameAs holds against the original
            // tree.
            var read = (IMacroCondition)RawCondition.Deserialise(RawCondition.Serialise(root));

            Assert.IsType<AndMacroCondition>(read);
            Assert.True(read.SameAs(root));
        }
    }
}
