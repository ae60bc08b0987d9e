/*
 * Registers an already created object as the service type TAs.
 */
namespace Solrovia.Unison.Common.Dependency
{
    public interface IInstanceDependencyRegister
    {
        void RegisterInstance<TAs>(object instance);
    }
}
