using System;

namespace Solrovia.Unison.Driver.Lifetime
{
    /// <summary>
    /// The node whose restart is requested, and the version it must reach when given.
    /// </summary>
    public class RestartRequestedEventArgs : EventArgs
    {
        public RestartRequestedEventArgs(int nodePk, long? minVersion)
        {
            NodePk = nodePk;
            MinVersion = minVersion;
        }

        public int NodePk { get; }

        public long? MinVersion { get; }
    }
}
