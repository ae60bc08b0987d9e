/*
 * Carries one command's key and metadata to its handler. Progress reports are passed to the
 * response provider under the command's primary key. Modifier asks the factory for a modifier for
 * that same key each time it is read. The node contexts, source details and caller fields can only
 * be set from inside the assembly, after construction.
 */
using Solrovia.Unison.Driver.Command.Modifier;
using Solrovia.Unison.Driver.Node;

namespace Solrovia.Unison.Driver.Command
{
    internal class CommandContext : ICommandContext
    {
        private readonly int _commandPk;
        private readonly ICommandResponseProvider _responseService;
        private readonly CommandModifierFactory _factory;

        public CommandContext(int commandPk, ICommandResponseProvider responseService, CommandModifierFactory modifierFactory)
        {
            _commandPk = commandPk;
            _responseService = responseService;
            _factory = modifierFactory;
        }

        public INodeContext ExecutionContext { get; internal set; }

        public INodeContext TargetContext { get; internal set; }

        public IUnisonNodeDetail SourceNodeDetails { get; internal set; }

        public string CauseText { get; internal set; }

        public int? ClientMachinePk { get; internal set; }

        public string SourceIP { get; internal set; }

        public int? UserFk { get; internal set; }

        /// <summary>
        /// Same as the overload below with no message; both tag the report with this command's key.
        /// </summary>
        public void ConfirmProgress(int percentage)
        {
            _responseService.ConfirmProgress(_commandPk, percentage, null);
        }

        public void ConfirmProgress(int percentage, string message = null)
        {
            _responseService.ConfirmProgress(_commandPk, percentage, message);
        }

        /// <summary>
        /// The factory is called again on every read; whether this returns the same modifier each
        /// time depends on the factory.
        /// </summary>
        public ICommandModifier Modifier => _factory.ModifierFor(_commandPk);
    }
}
