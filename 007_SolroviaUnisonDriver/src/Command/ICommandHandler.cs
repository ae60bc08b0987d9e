namespace Solrovia.Unison.Driver.Command
{
    /// <summary>
    /// Typed command handler.  Used when behaviour is implmented via a class
    /// </summary>
    /// <typeparam name="TNodeType">Type of node the component is compatible with</typeparam>
    public interface ICommandHandler<in TCommand, TNodeType> : ICommandHandler<TNodeType>
    {
        /// <summary>
        /// Runs the command against the target node; the result status tells the server whether it
        /// was handled or canceled.
        /// </summary>
        ICommandResult Execute(ICommandContext ctx, TCommand details);
    }
}

namespace Solrovia.Unison.Driver.Command
{
    /// <summary>
    /// A command handler for nodes of type TNodeType, whatever its command types.
    /// </summary>
    public interface ICommandHandler<TNodeType>
    {
    }
}
