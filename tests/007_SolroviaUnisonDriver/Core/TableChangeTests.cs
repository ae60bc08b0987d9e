using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;
using Xunit;

namespace Tests.Driver.Core
{
    public class TableChangeTests
    {
        /// <summary>A data context whose properties return the given sets.</summary>
        private class ContextProxy : RealProxy
        {
            private readonly Dictionary<string, object> _sets;
            public ContextProxy(Dictionary<string, object> sets) : base(typeof(IUnisonDataContext)) { _sets = sets; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                _sets.TryGetValue(call.MethodName.Replace("get_", ""), out var value);
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }

        private class Factory : IUnisonDataContextFactory
        {
            public IUnisonDataContext NewContext() => (IUnisonDataContext)new ContextProxy(new Dictionary<string, object>
            {
                ["SpGetTableVersions"] = new TableVersionInfo[0]
            }).GetTransparentProxy();
        }

        private class Subscription : ITableChangeSubscription
        {
            public readonly BlockingCollection<TableVersionInfo> Received = new BlockingCollection<TableVersionInfo>();
            public ITableChangeFilter Filter { get; } = new CustomTableChangeFilter("Node");
            public void TableVersionChanged(TableVersionInfo versionDetails) => Received.Add(versionDetails);
        }

        [Fact]
        public void TableChangesReachTheirSubscribersOnly()
        {
            var runner = new TaskManager(20, "test");
            var monitor = new TableChangeMonitor(new Factory());
            var subscription = new Subscription();
            runner.RegisterTask(monitor);
            monitor.Subscribe(subscription);
            runner.Run();
            try
            {
                monitor.UpdateDbVersion(new[] { new TableVersionInfo("Alarm", 7), new TableVersionInfo("Node", 5) });

                // The cap only ends a run in which the change never comes.
                Assert.True(subscription.Received.TryTake(out var change, 60000));
                Assert.Equal(("Node", 5L), (change.TableName, change.Version));
            }
            finally
            {
                // Waits for the monitor's work and for the subscription's run that handed out the change.
                runner.Stop();
            }
            // Both tables went out in one change set, so an Alarm change let through would be here by now.
            Assert.Empty(subscription.Received);
        }
    }
}
