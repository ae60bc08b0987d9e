using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Node.Generate
{
    /// <summary>
    /// Registration interface for callbacks to be made when generation of a node configuration
    /// pauses and resumes.
    /// </summary>
    interface IGenerateEventHookRegister
    {
        /// <summary>
        /// Pause actions take one int; unpause actions also receive a long.
        /// </summary>
        IEnumerable<Action<int>> OnPauseActions { get; }
        IEnumerable<Action<int, long>> OnUnPauseActions { get; }
        /// <summary>
        /// Handlers accumulate; each call adds another action.
        /// </summary>
        void RegisterPauseActionHandler(Action<int> pauseAction);
        void RegisterUnPauseActionHandler(Action<int, long> unpauseAction);
    }
}
