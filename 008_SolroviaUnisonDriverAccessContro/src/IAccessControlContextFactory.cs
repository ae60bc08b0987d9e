/*
 * Creates a new access control context each time New is called.
 */
namespace Solrovia.Unison.Driver.AccessControl
{
    public interface IAccessControlContextFactory
    {
        IAccessControlContext New();
    }
}
