/*
 * Forwards node restart requests to a settable RestartAction, passing the node key and, for
 * versioned identifiers, a minimum node version; with no action set nothing happens, and any
 * exception it throws is swallowed.
 */
using System;

namespace Solrovia.Unison.Driver.Core.Drivers
{
    internal class NodeRestartRequestor : INodeRestartRequestor
  {
    public Action<int, long?> RestartAction { get; set; }

    public void RequestRestart(IVersionedNodeIdentifier nodeIdentifier) { RequestRestart(nodeIdentifier.Pk, nodeIdentifier.Version); }

    public void RequestRestart(INodeIdentifier nodeIdentifier) { RequestRestart(nodeIdentifier.Pk, null); }

    private void RequestRestart(int nodePk, long? minNodeVersion)
    {
      try
      {
        RestartAction?.Invoke(nodePk, minNodeVersion);
      }
      catch
      {
        //We do not want to allow restarting things to break things
      }
    }
  }
}
