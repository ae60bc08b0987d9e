/*
 * Looks up, creates, drops and unsynchronizes IVersion trackers keyed by node key and name.
 */
namespace Solrovia.Unison.Driver.Core.Version
{
    internal interface IVersionProviderService
    {
        IVersion Get(int nodeKey, string name);
        IVersion GetOrCreate(int nodeKey, string name);
        void Drop(IVersion version);

        void Unsynchronize(int nodeKey, string name);
    }
}
