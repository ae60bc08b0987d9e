/*
 * Collects pause and unpause callbacks in the order they are registered and exposes them as
 * enumerables to whatever raises those events. Pause handlers take an int, and unpause handlers
 * take an int and a long. Nothing is removed or deduplicated, so a delegate registered twice
 * appears twice.
 */
using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Node.Generate
{
    internal class GenerateEventHookRegister : IGenerateEventHookRegister
    {
        private readonly List<Action<int>> _pauseActions = new List<Action<int>>(1);
        private readonly List<Action<int, long>> _unpauseActions = new List<Action<int,long>>(1);

        public IEnumerable<Action<int>> OnPauseActions
        {
            get { return _pauseActions; }
        }

        public IEnumerable<Action<int, long>> OnUnPauseActions
        {
            get { return _unpauseActions; }
        }

        public void RegisterPauseActionHandler(Action<int> pauseAction)
        {
            _pauseActions.Add(pauseAction);
        }

        public void RegisterUnPauseActionHandler(Action<int, long> unpauseAction)
        {
            _unpauseActions.Add(unpauseAction);
        }
    }
}
