using System;
using Autofac;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Driver.IdResolvers.Configurator;
using Solrovia.Unison.Driver.IdResolvers.Definition;
using Solrovia.Unison.Driver.IdResolvers.Engine;
using Xunit;

namespace Tests.Driver.Nodes
{
    public class IdResolverTests
    {
        private class Info : Solrovia.Unison.Driver.Core.IDriverContextInfo
        {
            public int DriverTypePk => 1;
            public int DriverPk => 2;
            public int RootNodePk => 3;
            public string RootNodeName => "root";
            public string RootTreePath => "/3/";
            public string DebugName => "root (3)";
            public int ServerPk => 1;
            public string DriverName => "test";
            public Guid DriverTypeId => Guid.Empty;
            public System.Globalization.CultureInfo Culture => System.Globalization.CultureInfo.InvariantCulture;
            public string UnisonConnectionString => string.Empty;
        }

        [Fact]
        public void AccessScheduleIdsPassThroughToTheConfiguredScheduleResolver()
        {
            var builder = new ContainerBuilder();
            var functions = new IdResolverFunctions();
            functions.IsDeterministic(f =>
            {
                f.CalculateId = pk => "S" + pk;
                f.CalculatePk = id => int.Parse(((string) id).Substring(1));
                f.IsEmptyId = id => string.IsNullOrEmpty(id as string);
            });
            new ScheduleIdConfigurator(null, new Info()).Configure(builder, functions);
            new AccessScheduleIdConfigurator(null, new Info()).ConfigureDefault(builder);

            using (var container = builder.Build())
            {
                var accessSchedule = container.Resolve<IAccessScheduleIdResolver>();
                Assert.Equal("S12", accessSchedule.ResolveId(12));
                Assert.Equal(12, accessSchedule.ResolvePk("S12"));
                Assert.Null(accessSchedule.ResolvePk(""));
            }
        }

        [Fact]
        public void AResolverCanBeDefinedOnlyOnce()
        {
            var functions = new IdResolverFunctions();
            functions.IsMapped(f => { });

            Assert.Throws<Exception>(() => functions.IsDeterministic(f => { }));
        }
    }
}
