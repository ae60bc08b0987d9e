/*
 * Creates a new IUnisonDataContext for each call; the caller owns and disposes it.
 */
namespace Solrovia.Unison.Model.Interfaces
{
    public interface IUnisonDataContextFactory
    {
        IUnisonDataContext NewContext();
    }
}
