/*
 * Resolves registered services and reports whether a service type is registered.
 */
namespace Solrovia.Unison.Common.Dependency
{
    public interface IDependencyResolver
    {
        T Resolve<T>();
        bool IsRegistered<T>();
    }
}
