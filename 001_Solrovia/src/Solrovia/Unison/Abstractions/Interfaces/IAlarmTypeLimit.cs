namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Link limiting an alarm type to a term.
    /// </summary>
    public interface IAlarmTypeLimit : IDatastoreEntity
    {
    }
}
