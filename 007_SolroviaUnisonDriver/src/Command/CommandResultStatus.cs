namespace Solrovia.Unison.Driver.Command
{
    /// <summary>
    /// Enumeration of posisble return status values from a command handler
    /// </summary>
    public enum CommandResultStatus
    {
        /// <summary>
        /// Command has been executed with 'Handled' status
        /// </summary>
        Handled,
        /// <summary>
        /// Command has been executed with 'Canceled' status
        /// </summary>
        Canceled
    }
}
