using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Core.Version
{
    /// <summary>
    /// Provides access to the a CurrentSubscriptionVersion for a given named domain concept context
    /// </summary>
    internal interface IVersionProvider
    {
        /// <summary>
        /// Reads the stored subscription version for the name and node key.
        /// </summary>
        long CurrentSubscriptionVersion(string name, int nodeKey);
        /// <summary>
        /// Sets the subscription version if the value has not changed since last update to table containing it
        /// </summary>
        /// <param name="name"></param>
        /// <param name="nodeKey"></param>
        /// <param name="newVersion"></param>
        /// <returns></returns>
        bool UpdateSubscriptionVersion(string name, int nodeKey, long newVersion);

        /// <summary>
        /// Stores per-server versions keyed by server Pk; the return reports success.
        /// </summary>
        bool UpdateDbSubscriptionStates(string name, int nodeKey, IDictionary<int, long> serverVersions);
    }
}
