namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Named tag that nodes carry.
    /// </summary>
    public interface ITag : INamedEntity
    {
    }
}
