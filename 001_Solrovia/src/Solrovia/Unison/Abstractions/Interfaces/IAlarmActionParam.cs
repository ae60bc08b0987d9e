/*
 * Holds one string parameter value of an alarm action.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IAlarmActionParam : IDatastoreEntity
    {
        string Value { get; set; }
    }
}
