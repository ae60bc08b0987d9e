/*
 * A general command result with settable status and message. A new instance is Handled with an
 * empty message. The static helpers build a Handled or a Canceled result, and the message is empty
 * unless one is given.
 */
namespace Solrovia.Unison.Driver.Command
{
    public class CommandResult : ICommandResult
    {
        public CommandResultStatus Status { get; set; }

        public string Message { get; set; }

        public CommandResult()
        {
            this.Status = CommandResultStatus.Handled;
            Message = string.Empty;
        }

        public static ICommandResult Handled(string message = "")
        {
            return new CommandResult {Status = CommandResultStatus.Handled, Message = message};
        }

        public static ICommandResult Canceled(string message = "")
        {
            return new CommandResult {Status = CommandResultStatus.Canceled, Message = message};
        }
    }
}
