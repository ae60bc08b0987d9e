namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Membership of an operator in an operator group.
    /// </summary>
    public interface IOperatorGroupMember : IDatastoreEntity
    {
    }
}
