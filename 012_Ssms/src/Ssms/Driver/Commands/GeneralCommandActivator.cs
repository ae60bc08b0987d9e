using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Command;
using Solrovia.Unison.Driver.Node;
using SSMS.Driver.Protocol;
using SSMS.Schema.Commands;
using SSMS.Schema.Nodes;
using SSMS.Schema.Properties;

namespace SSMS.Driver.Commands
{
    /// <summary>
    /// Runs the input, output and reader commands: each carries the SSMS command detail in
    /// CommandToExecute, which is sent to the host for the target node's device.
    /// </summary>
    public static class GeneralCommandActivator
    {
        public static ICommandResult Execute(ICommandContext context, GeneralCommand command)
        {
            var log = DriverContext.Current.Log().GetChannel(nameof(GeneralCommandActivator));
            var detail = string.IsNullOrEmpty(command?.CommandToExecute) ? null : SsmsCommandDetail.Deserialize(command.CommandToExecute);
            if (detail == null)
            {
                return CommandResult.Canceled(Resource.NoProperCommandInfo);
            }

            var service = DriverContext.Current.GetQUARIRIAService();
            if (service == null)
            {
                return CommandResult.Canceled(Resource.SSM_Connection_NotStarted);
            }

            var node = DriverContext.Current.NodeSnapshot().Get().WithId(context.TargetContext).CastOrCloneTo<SsmsNode>();
            if (node == null)
            {
                return CommandResult.Canceled(Resource.IncorrectNode);
            }

            // Only outputs carry the two command values (e.g. pulse time and unit).
            var output = node.PropertyData as Output;
            var result = service.SendDeviceCommand((int)node.PropertyData.NodeType.ToenDeviceType(), node.PropertyData.Id, detail,
                output?.ValueOne ?? 0, output?.ValueTwo ?? string.Empty);

            log.Info("Command {0} sent to {1} [{2}]: {3}", detail.CommandDescription, node.Name, node.PropertyData.Id, result.Successful ? "ok" : result.FailureReason);
            return result.Successful ? CommandResult.Handled(string.Empty) : CommandResult.Canceled(result.FailureReason);
        }
    }
}
