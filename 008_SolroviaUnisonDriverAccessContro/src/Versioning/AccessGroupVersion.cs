/*
 * Versioned access group that carries only the fields EntityVersion defines.
 */
namespace Solrovia.Unison.Driver.AccessControl.Versioning
{
    public class AccessGroupVersion : EntityVersion
    {

    }
}
