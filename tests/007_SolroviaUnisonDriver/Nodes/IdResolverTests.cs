/*
 * Three id resolver rules are checked. The access-schedule resolver answers with the functions
 * configured for the schedule resolver. A mapped engine whose save is refused gives up after one
 * try. IdResolverFunctions takes only one definition.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using Autofac;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Driver.IdResolvers.Configurator;
using Solrovia.Unison.Driver.IdResolvers.Definition;
using Solrovia.Unison.Driver.IdResolvers.Engine;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Tests.Modules;
using Xunit;

namespace Tests.Driver.Nodes
{
    public class IdResolverTests
    {
        /// <summary>
        /// These are fixed context values handed to both configurators. RootNodePk 3 is the same
        /// node the RefusedSaves data sits on.
        /// </summary>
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
            // With these functions pk 12 becomes "S12", and "S12" goes back to 12 by dropping the
            // first character. An id that is null, empty or not a string counts as empty.
            functions.IsDeterministic(f =>
            {
                f.CalculateId = pk => "S" + pk;
                f.CalculatePk = id => int.Parse(((string) id).Substring(1));
                f.IsEmptyId = id => string.IsNullOrEmpty(id as string);
            });
            // Only the schedule configurator receives the functions; the access-schedule one is
            // configured with its default, yet resolves through them, as the asserts show.
            new ScheduleIdConfigurator(null, new Info()).Configure(builder, functions);
            new AccessScheduleIdConfigurator(null, new Info()).ConfigureDefault(builder);

            using (var container = builder.Build())
            {
                var accessSchedule = container.Resolve<IAccessScheduleIdResolver>();
                Assert.Equal("S12", accessSchedule.ResolveId(12));
                Assert.Equal(12, accessSchedule.ResolvePk("S12"));
                // "" is an empty id to IsEmptyId, so ResolvePk gives null. Had it reached
                // CalculatePk, Substring(1) on "" would throw.
                Assert.Null(accessSchedule.ResolvePk(""));
            }
        }

        // Every context serves an empty stored map and refuses to save; after 20 refusals reads
        // fail too, so a resolver that keeps retrying stops with an error instead of hanging.
        private class RefusedSaves : IUnisonDataContextFactory
        {
            /// <summary>
            /// The count is shared by every context this factory creates, so it totals saves across
            /// all of them.
            /// </summary>
            public int Saves;

            private class Context : FakeUnisonData
            {
                private readonly RefusedSaves _owner;

                public Context(RefusedSaves owner) { _owner = owner; }

                public override IMessage Invoke(IMessage msg)
                {
                    var call = (IMethodCallMessage)msg;
                    if (call.MethodName == "SaveChanges")
                    {
                        _owner.Saves++;
                        return new ReturnMessage(new InvalidOperationException("save refused"), call);
                    }
                    // Once 20 saves have been refused, reading NodeDatas throws too, ending any
                    // retry loop with an error.
                    if (call.MethodName == "get_NodeDatas" && _owner.Saves >= 20)
                        return new ReturnMessage(new InvalidOperationException("still retrying"), call);
                    return base.Invoke(msg);
                }
            }

            /// <summary>
            /// Each new context is seeded with an empty "ids" value on node 3, the node and key the
            /// engine below is given.
            /// </summary>
            public IUnisonDataContext NewContext() =>
                new Context(this).With(new NodeData { Node_fk = 3, Name = "ids", Value = "" }).NewContext();
        }

        [Fact]
        public void AnIdWhoseSaveIsRefusedIsGivenUpAfterOneTry()
        {
            var factory = new RefusedSaves();
            // The engine works on node 3 under key "ids" and is offered pk 12 as its only pk.
            var engine = new MappedIdResolverEngine(factory, new MappedShortResolver(), 3, "ids", () => new List<int> { 12 });

            // A null id together with exactly one save shows the engine stopped after the first
            // refusal. A retrying engine would push Saves on toward 20 and then fail on the read.
            Assert.Null(engine.ResolveId(12));
            Assert.Equal(1, factory.Saves);
        }

        [Fact]
        public void AResolverCanBeDefinedOnlyOnce()
        {
            var functions = new IdResolverFunctions();
            // Even an empty IsMapped setup counts as the definition. Assert.Throws needs exactly
            // System.Exception from the second one, not a subclass.
            functions.IsMapped(f => { });

            Assert.Throws<Exception>(() => functions.IsDeterministic(f => { }));
        }
    }
}
