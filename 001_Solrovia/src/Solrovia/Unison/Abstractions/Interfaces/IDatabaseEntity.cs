/*
 * Root entity interface; it exposes only a read-only primary key, Pk.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IDatabaseEntity
    {
        int Pk { get; }
    }
}
