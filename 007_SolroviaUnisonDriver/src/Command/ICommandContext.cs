namespace Solrovia.Unison.Driver.Command
{
    using Solrovia.Unison.Driver.Node;

    /// <summary>
    /// Command related information, potentially available for use in a command handler
    /// </summary>
    public interface ICommandContext
    {
        /// <summary>
        /// NodeContext of the controller device executing the current command (The Dvs running the driver integration)
        /// </summary>
        INodeContext ExecutionContext { get; }

        /// <summary>
        /// NodeContext of the device being worked against by the current command 
        /// </summary>
        INodeContext TargetContext { get; }

        /// <summary>
        /// UnisonNodeDetail of the device that generated the cause of the current command to execute (That is, who asked for it)
        /// </summary>
        IUnisonNodeDetail SourceNodeDetails { get; }

        /// <summary>
        /// A textual description of the reason the command was generated
        /// </summary>
        string CauseText { get; }

        /// <summary>
        /// The Unison Client Machine that generated the cause of the current command (That is, who asked for it)
        /// </summary>
        int? ClientMachinePk { get; }

        /// <summary>
        /// The Source IP of the machine that generated the cause of the current command (That is, who asked for it)
        /// </summary>
        string SourceIP { get; }

        /// <summary>
        /// The UserFk of the user that initiated the command execution
        /// </summary>
        int? UserFk { get; }

        /// <summary>
        /// Access to the command modifier extensibility interface to directly affect the execution of the current command.  
        /// See the comments on the ICommandModifier class for more information.
        /// </summary>
        ICommandModifier Modifier { get; }

        /// <summary>
        /// Confirms progress on an asynchronous command operation.  If the command is not asynchronous calling this method
        /// will have no visible effect on the Unison server.  The estimated time remaining will no be updated.
        /// </summary>
        /// <param name="percentage"></param>
        void ConfirmProgress(int percentage);

        /// <summary>
        /// Confirms progress on an asynchronous command operation.  If the command is not asynchronous calling this method
        /// will have no visible effect on the Unison server.  The estimated time remaining will no be updated.
        /// </summary>
        /// <param name="percentage"></param>
        /// <param name="message"></param>
        void ConfirmProgress(int percentage, string message = null);
    }
}
