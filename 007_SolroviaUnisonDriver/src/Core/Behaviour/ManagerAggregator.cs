/*
 * Collects managers and, as each one is registered, subscribes it to the table change monitor and
 * registers it with the manager task runner. One Register call therefore hooks a manager into both
 * change notification and scheduling. Enumeration yields the managers in registration order.
 */
using System.Collections;
using System.Collections.Generic;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Driver.Core.TaskManager;

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    internal class ManagerAggregator : IEnumerable<IManager>
    {
        private readonly ITableChangeMonitor _changeMonitor;
        private readonly IManagerTaskRunner _runner;
        private readonly List<IManager> _managers = new List<IManager>();

        public ManagerAggregator(ITableChangeMonitor monitor, IManagerTaskRunner taskRunner)
        {
            _changeMonitor = monitor;
            _runner = taskRunner;
        }

        /// <summary>
        /// Returns this so calls can be chained. A manager registered twice appears twice in the
        /// list.
        /// </summary>
        public ManagerAggregator Register(IManager manager)
        {
            _managers.Add(manager);
            _changeMonitor.Subscribe(manager);
            _runner.RegisterTask(manager);
            return this;
        }

        public IEnumerator<IManager> GetEnumerator()
        {
            return _managers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
