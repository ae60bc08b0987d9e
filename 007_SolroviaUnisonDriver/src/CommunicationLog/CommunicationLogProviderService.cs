/*
 * A background queue consumer that writes communication log entries to the database. The
 * constructor sets LogCommunication as the work action and registers the service with the task
 * runner, so entries queued by CommunicationLogger are handled there rather than on the caller's
 * thread. Each entry opens its own data context and looks up its node. The entry is written only
 * when the node exists and the node's device has transmission logging enabled; otherwise it is
 * dropped without any log.
 */
using System.Linq;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.CommunicationLog
{
    internal class CommunicationLogProviderService : QueueTask<CommunicationLogInfo>, ICommunicationLogProviderService
    {
        private readonly IUnisonDataContextFactory _dcf;
        private readonly INodeSnapshotProvider _nodeSnapshotProvider;

        public CommunicationLogProviderService(IUnisonDataContextFactory factory, ITaskRunner taskRunner, INodeSnapshotProvider nodeSnapshotProvider)
        {
            _dcf = factory;
            _nodeSnapshotProvider = nodeSnapshotProvider;

            OnWorkAction = LogCommunication;
            taskRunner.RegisterTask(this);
        }

        private void LogCommunication(CommunicationLogInfo communicationLogReq)
        {
            using (var cxt = _dcf.NewContext())
            {
                var node = cxt.Nodes.FirstOrDefault(n => n.Pk == communicationLogReq.NodePk);
                // The node is re-read for each entry, so a change to EnableTransmissionLog applies
                // to the next entry processed.
                if (node != null && node.Device.EnableTransmissionLog)
                {
                    cxt.LogCommunication(
                        communicationLogReq.NodePk, communicationLogReq.NodeName,
                        communicationLogReq.Direction, communicationLogReq.MsgType,
                        communicationLogReq.Msg, communicationLogReq.CommunicationDateTime);
                }
            }
        }
    }
}
