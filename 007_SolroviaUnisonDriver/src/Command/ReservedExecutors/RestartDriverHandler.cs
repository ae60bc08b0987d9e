using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Reserved.Command;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Node;

namespace Solrovia.Unison.Driver.Command.ReservedExecutors
{
    /// <summary>
    /// Handler for the RestartDriver <seealso cref="ICommandHandler"/>
    /// </summary>
    internal class RestartDriverHandler<TRootNode> : ICommandHandler<RestartDriver, TRootNode>, IGlobalCommandHandler
    {
        private readonly IDriverRestartRequestor _restarter;

        private readonly INodeSnapshotProvider _nodes;

        private readonly ILogChannel _logChannel;

        public RestartDriverHandler(IDriverRestartRequestor restarter, IDriverLogger logger, INodeSnapshotProvider nodes)
        {
            _restarter = restarter;
            _logChannel = logger.GetChannel("Driver.Command -> RestartDriverHandler");
            _nodes = nodes;
        }


        /// <summary>
        /// Executes the command RestartDriver, which will
        /// request a restart of the driver through the
        /// restart requestor.
        /// </summary>
        /// <param name="ctx">Command context that holds the id of the node executing it : TargetedNode</param>
        /// <param name="details"><see cref="RestartDriver"/> nothing additional.</param>
        /// <returns>A handled <see cref="ICommandResult"/>.</returns>
        public ICommandResult Execute(ICommandContext ctx, RestartDriver details)
        {
            // The node snapshot is only read here so the log line can name the target; the restart
            // request does not depend on it.
            var targetNode = _nodes.Get().WithId(ctx.TargetContext);
            var name = targetNode.Name;
            _logChannel.Info($"Restart requested. Target node pk: {ctx.TargetContext}, node name: {name}");
            // The restart is only requested here, so the handled result below is returned before
            // any restart takes place.
            _restarter.RequestRestart();
            // An empty message is returned because the command has nothing to report beyond being
            // handled.
            return CommandResult.Handled("");
        }
    }
}
