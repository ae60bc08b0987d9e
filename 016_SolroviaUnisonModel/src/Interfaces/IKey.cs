/*
 * Gives an entity a settable int Pk, the key that GetByKey and the caches look it up by.
 */
namespace Solrovia.Unison.Model.Interfaces
{
    public interface IKey
    {
        int Pk { get; set; }
    }
}
