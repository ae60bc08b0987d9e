/*
 * Implemented by a driver to describe its behaviour through calls on the writer it is given.
 */
using Solrovia.Unison.Driver;

namespace Solrovia.Unison.Driver
{
    public interface IDriverBehaviourBuilder
    {
        void Build(IDriverBehaviourWriter writer);
    }
}
