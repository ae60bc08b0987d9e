using Solrovia.Unison.Common.Macros;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Common.Reserved.Command;
using Solrovia.Unison.Common.Schema;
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

        private class TestBuilder : IDriverSchemaBuilder
        {
            private readonly int _doorId;
            public TestBuilder(int doorId) { _doorId = doorId; }

            public void Build(IDriverSchemaWriter writer)
            {
                writer.NodeType<TestRoot>().Details.Detail(d => d.IsRoot, true).Detail(d => d.NodeTypeId, 1).Detail(d => d.Name, "Root");
                writer.NodeType<TestDoor>().Details.Detail(d => d.NodeTypeId, _doorId).Detail(d => d.Name, "Door");
            }
        }

        [Fact]
        public void ReservedSchemaHoldsTheReservedCommands()
        {
            var schema = ReservedDriver.DriverSchema;
            Assert.Equal(16, schema.GetCommandId<DisarmDefault>());
            Assert.Equal(10, schema.GetCommandId<CardWizard>());
            Assert.Equal(0, schema.GetCommandPropertyId<DisarmCustom>(c => c.EventPkList));
        }

        [Fact]
        public void BuildValidatesTheSchema()
        {
            var schema = new DriverSchemaWriter(new TestBuilder(2), new TestInfo()).Build(true);
            Assert.Equal(2, schema.GetNodeTypeId<TestDoor>());

            Assert.Throws<DriverConfigurationValidationException>(() => new DriverSchemaWriter(new TestBuilder(1), new TestInfo()).Build(true));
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

            var read = (IMacroCondition)RawCondition.Deserialise(RawCondition.Serialise(root));

            Assert.IsType<AndMacroCondition>(read);
            Assert.True(read.SameAs(root));
        }
    }
}
