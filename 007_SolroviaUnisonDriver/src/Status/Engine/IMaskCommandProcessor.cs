/*
 * Turns a MaskCommand into a NodeDisarmRecord and reports block status for a node key.
 */
using Solrovia.Unison.Driver.Status.Disarm.Manager;

namespace Solrovia.Unison.Driver.Status.Engine
{
    internal interface IMaskCommandProcessor
    {
        NodeDisarmRecord ProcessCommand(MaskCommand command);
        BlockStatusResponse GetBlockStatusResponse(int nodePk);
    }
}
