/*
 * Reacts to node change sets for the server root. When the root node itself is updated, it
 * reconfigures the service endpoint from the server properties. It then validates every mapped
 * card profile and sets or clears the ConfigurationFailure status. It also passes the status sync
 * window size to the event reader. After that, every updated node that casts to SsmsNode is
 * renamed on the remote side through RenameNode, and the change set fails if any rename hits a
 * communication error.
 */
using System;
using System.Linq;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Schema;
using SSMS.Schema.Nodes;
using SSMS.Schema.Statuses;
using SSMS.Driver.Protocol;
using QUARIRIA.MessageQueues.Constants;
using Solrovia.Unison.Common.Logger;
using SSMS.Schema.Properties;
using Solrovia.Unison.Driver.Status;

namespace SSMS.Driver.Handlers
{
    public class ConfigServerHandler : INodeChangeHandler<SsmsServer>
    {
        private readonly ILogChannel _log;
        /// <summary>
        /// Service from GetQUARIRIAService, captured once at construction and used for endpoint
        /// setup and renames.
        /// </summary>
        private readonly SsmsWebService service;

        public ConfigServerHandler()
        {
            _log = DriverContext.Current.Log().GetChannel("ConfigurationHandler");
            service = DriverContext.Current.GetQUARIRIAService();
        }

        /// <summary>
        /// No work is done on synchronise; it always reports success.
        /// </summary>
        public bool Synchronize(INodeContext nc, INodeSnapshot ns)
        {
            // Nothing to do here.
            return true;
        }

        public bool Update(INodeContext nc, NodeChangeSet changeSet)
        {
            // Picks the first Updated change whose node key equals the current snapshot root's
            // key. Changes to other nodes skip the endpoint and card-profile block.
            var serverChange = changeSet.FirstOrDefault(c => c.ChangeType == NodeChangeType.Updated &&
                                                             c.Node.Pk == DriverContext.Current.NodeSnapshot()
                                                                 .Get()
                                                                 .Root.Pk);
            if (serverChange != null)
            {
                _log.Info("Updating Controller Protocol configuration");
                // The root's property data is cast directly to SsmsServer for the endpoint
                // settings.
                var server = (SsmsServer) serverChange.Node.PropertyData;
                service.ConfigureServerEndpoint(server);
                
                _log.Info("Validating Card Profile");
                var serverNode = DriverContext.Current.NodeSnapshot().Get().Root;
                var status = DriverContext.Current.StatusWriter().For(serverNode);
                    
                var nodeData = DriverContext.Current.NodeDataProvider().For(DriverContext.Current.NodeSnapshot().Get().Root);
                // The AllMapCardProfiles node data on the root is deserialized into the list of
                // mapped card profiles.
                var mapProfile = nodeData.Get("AllMapCardProfiles");
                var mapProfileList = MapCardProfile.DeserializeList(mapProfile);
                var cpfail = false;
                // An empty profile list is treated as a failure, the same as an invalid profile.
                if (mapProfileList.Count == 0)
                    cpfail = true;
                else
                {
                    foreach (var MapCfg in mapProfileList)
                    {
                        // Stops at the first profile that fails
                        // ValidateAndUpdateCurrentCardProfile. Profiles after it are not checked.
                        if (!DriverContext.Current
                            .ValidateAndUpdateCurrentCardProfile(MapCfg.CardProfilePk))
                        {
                            cpfail = true;
                            break;
                        }
                    }   
                }
                // The failure text comes from Resource.NotAvailableCardProfile. Success clears the
                // status with an empty message.
                if(cpfail) 
                    status.Set<SsmsServerStatuses>(s => s.ConfigurationFailure, true, Resource.NotAvailableCardProfile);
                else
                    status.Set<SsmsServerStatuses>(s => s.ConfigurationFailure, false, string.Empty);
                // Runs whenever the root was updated, whatever the card-profile outcome.
                DriverContext.Current.GetEventReader().SetStatusSyncWindowsSize(server.StatusSyncWindowSize);
            }

            // All stops at the first rename that returns false, so later nodes are not renamed.
            // Nodes whose CastOrCloneTo returns null are skipped, and a false result fails the
            // whole change set.
            if (!changeSet.Where(c => c.ChangeType == NodeChangeType.Updated).Select(c => c.Node.CastOrCloneTo<SsmsNode>())
                .Where(n => n != null)
                .All(n => RenameNode(n, service))) return false;

            _log.Info("Updated configurations in change-set to reflect Version <{0}>", changeSet.Version);
            return true;
        }

        /// <summary>
        /// Returns false only for a communication error. Other rename failures are recorded in the
        /// root status but still return true, so the remaining renames go ahead.
        /// </summary>
        bool RenameNode(UnisonNode<SsmsNode> node, SsmsWebService service)
        {
            var deviceType = node.PropertyData.NodeType.ToenDeviceType();

            var id = node.PropertyData.Id;
            // Camera device has a 50 character max limit, for device names.
            var name = deviceType == enDeviceTypes.CAMERA_DV_DEVICE
                    ? node.Name.Substring(0, node.Name.Length > 50 ? 50 : node.Name.Length)
                    : node.Name;
            // The result is tested as a boolean below, and also exposes FailureReason and
            // IsCommunicationError.
            var result = service.EditDeviceName(deviceType, id, name);
            if (!result)
            {
                var serverNode = DriverContext.Current.NodeSnapshot().Get().Root.CastOrCloneTo<SsmsServer>();
                // The status message appends the sent name in parentheses, for example a reason
                // followed by "(Gate 3)".
                DriverContext.Current.StatusWriter().For(serverNode).Toggle<SsmsServerStatuses>(s => s.DownloadFailure, result.FailureReason + "(" + name+ ")");

                _log.Warning("Failed to update name: {0}", result.FailureReason);

                // A rejected name returns true here, so only transport problems stop the caller's
                // loop.
                return !result.IsCommunicationError;
            }

            _log.Debug("Renamed Node {0}:{1} to name '{2}'", node.PropertyData.NodeType, id, node.Name);


            return true;
        }
    }
}
