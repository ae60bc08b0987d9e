namespace Solrovia.Unison.Driver.Command
{
    /// <summary>
    /// Command handling should return an indication of success or failure.  This interface provides a standard way to do so.
    /// </summary>
    public interface ICommandResult
    {
        /// <summary>
        /// Status - whether or not the command handling was recieved or canceled.  Should ALWAYS be handled
        /// </summary>
        CommandResultStatus Status { get; }
        /// <summary>
        /// A message to go with the result for extended information for use in logging files etc
        /// </summary>
        string Message { get; }
    }
}
