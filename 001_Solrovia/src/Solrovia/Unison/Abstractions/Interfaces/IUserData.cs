/*
 * Declares a datastore entity that holds one user data value as a string.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IUserData : IDatastoreEntity
    {
        string Value { get; set; }
    }
}
