namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// An entity that shows a name; logs map it to one of their columns.
    /// </summary>
    public interface INamedObject
    {
        string Name { get; }
    }
}
