namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Node type method granted to an operator group.
    /// </summary>
    public interface IOperatorGroupMethod : IDatastoreEntity
    {
    }
}
