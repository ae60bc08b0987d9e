using System;

namespace Solrovia.Unison.Driver.Command.Manager
{
    /// <summary>
    /// Simple adaptor implementation for <see cref="ICommandHandler{TCommand,TNodeType}"/>.
    /// </summary>
    /// <typeparam name="TCommand">Command the handler should expect.</typeparam>
    /// <typeparam name="TNodeType">The node type this handler will be used for.</typeparam>
    internal class CommandHandler<TCommand, TNodeType> : ICommandHandler<TCommand, TNodeType>
    {
        /// <summary>
        /// The function given at construction does all the work; this class only forwards to it.
        /// </summary>
        private readonly Func<ICommandContext, TCommand, ICommandResult> _executor;

        /// <summary>
        /// Create a new handler using a function for a specific mix of parameters.
        /// </summary>
        /// <param name="executor">The function that executes the command.</param>
        public CommandHandler(Func<ICommandContext, TCommand, ICommandResult> executor)
        {
            _executor = executor;
        }

        /// <summary>
        /// Execute the command
        /// </summary>
        /// <param name="ctx">The command context</param>
        /// <param name="details">The command details</param>
        /// <returns>A <see cref="ICommandResult"/> based on the result of the command provided.</returns>
        public ICommandResult Execute(ICommandContext ctx, TCommand details)
        {
            // Context and details are passed through unchanged.
            return _executor(ctx, details);
        }
    }
}
