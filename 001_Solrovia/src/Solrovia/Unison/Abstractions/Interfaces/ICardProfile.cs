namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Card profile; its fields are ICardProfileField rows.
    /// </summary>
    public interface ICardProfile : INamedEntity
    {
    }
}
