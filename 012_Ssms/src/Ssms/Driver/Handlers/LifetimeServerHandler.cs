using System.Linq;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Lifetime;
using SSMS.Driver.Processes;
using SSMS.Schema;
using SSMS.Schema.Nodes;
using SSMS.Schema.Properties;
using SSMS.Schema.Statuses;

namespace SSMS.Driver.Handlers
{
    /// <summary>
    /// Starts and stops the SSMS server: configures the web service for the server's endpoint,
    /// loads the current card profile and runs the EventReader while the server node is active.
    /// </summary>
    public class LifetimeServerHandler : ILifetimeHandler<SsmsServer>
    {
        private readonly ILogChannel _log;

        public LifetimeServerHandler()
        {
            _log = DriverContext.Current.Log().GetChannel("LifetimeServerHandler");
        }

        public bool Start(INodeContext nc)
        {
            var context = DriverContext.Current;
            var server = (SsmsServer)context.NodeSnapshot().Get().Root.PropertyData;

            _log.Info("Starting SSMS server at {0}", server.Url);
            // The service must exist before the EventReader is built, as the reader takes it in
            // its constructor.
            context.ConfigureMessageService(server);
            RefreshCurrentCardProfile();

            var reader = new EventReader();
            reader.SetStatusSyncWindowsSize(server.StatusSyncWindowSize);
            context.SetEventReader(reader);
            context.TaskRunner.RegisterTask(reader);
            return true;
        }

        public bool Stop(INodeContext nc)
        {
            var context = DriverContext.Current;
            var reader = context.GetEventReader();
            if (reader != null)
            {
                context.TaskRunner.RemoveTask(reader);
                context.SetEventReader(null);
            }

            _log.Info("Stopped SSMS server");
            return true;
        }

        /// <summary>
        /// Validates the mapped card profiles and keeps the card and system number formats of the
        /// current one; no mapped profile, or one that fails, sets the configuration failure status.
        /// </summary>
        public static void RefreshCurrentCardProfile()
        {
            var context = DriverContext.Current;
            var root = context.NodeSnapshot().Get().Root;
            var mapProfiles = MapCardProfile.DeserializeList(context.NodeDataProvider().For(root).Get(Constants.ALL_MAP_CARD_PROFILES));
            var valid = mapProfiles.Count > 0 && mapProfiles.All(m => context.ValidateAndUpdateCurrentCardProfile(m.CardProfilePk));

            context.StatusWriter().For(root).Set<SsmsServerStatuses>(s => s.ConfigurationFailure, !valid, valid ? string.Empty : Resource.NotAvailableCardProfile);
        }
    }
}
