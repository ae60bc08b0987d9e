/*
 * Starts a type registration and returns a builder for setting its services and lifetime.
 */
namespace Solrovia.Unison.Common.Dependency
{
    public interface ITypeDependencyRegister
    {
        IDependencyBuilder RegisterType<T>();
    }
}
