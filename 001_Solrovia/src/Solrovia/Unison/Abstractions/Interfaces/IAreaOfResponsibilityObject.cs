namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Row that an area of responsibility can hold (nodes and alarms).
    /// </summary>
    public interface IAreaOfResponsibilityObject : IDatastoreEntity
    {
    }
}
