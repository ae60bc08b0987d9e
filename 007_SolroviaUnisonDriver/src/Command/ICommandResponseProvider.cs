namespace Solrovia.Unison.Driver.Command
{
    /// <summary>
    /// Response interface for executing commands
    /// </summary>
    internal interface ICommandResponseProvider
    {
        /// <summary>
        /// Both methods identify the command by its method call Pk; message is optional.
        /// </summary>
        void ConfirmProgress(int methodPk, int percentage, string message = null);
        /// <summary>
        /// Reports the final status of a command; progress reports belong in ConfirmProgress.
        /// </summary>
        void ConfirmResponse(int methodPk, CommandResultStatus result, string message = null);
    }
}
