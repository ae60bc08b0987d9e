namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Identifies a manageed node.   NodeId allows a node to be manipulated such as a command to execute on it,
    /// context data of a handler operating against it or lifetime control.
    /// </summary>
    public interface INodeIdentifier
    {
        /// <summary>
        /// Database primary key of the node; it is the only identity this interface carries, so
        /// equality of nodes comes down to equal Pk values.
        /// </summary>
        int Pk { get; }
    }
}
