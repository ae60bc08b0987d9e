/*
 * A global-command handler that does no work: for any context and details it returns a Handled
 * result with an empty message.
 */
using Solrovia.Unison.Common.Reserved.Command;

namespace Solrovia.Unison.Driver.Command.ReservedExecutors
{
    internal class DefaultGlobalCommandHandler<TCommandType, TNodeType> : ICommandHandler<TCommandType, TNodeType>, ICommandHandler<TNodeType> where TCommandType: IGlobalCommand
    {
        public ICommandResult Execute(ICommandContext ctx, TCommandType details)
        {
            return CommandResult.Handled();
        }
    }
}
