namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// Marks a handler of nodes of type T; its sub-interfaces say what the handler does.
    /// </summary>
    public interface IHandler<in T>
    {
    }
}
