namespace Solrovia.Unison.Driver.Command.ReservedExecutors
{
    /// <summary>
    /// Marks a handler of a reserved global command; each one is registered for the driver's root
    /// node type.
    /// </summary>
    internal interface IGlobalCommandHandler
    {
    }
}
