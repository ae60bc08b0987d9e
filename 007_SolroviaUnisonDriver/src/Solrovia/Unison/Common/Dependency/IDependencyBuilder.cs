/*
 * Fluent registration builder: add service types with As, then pick a lifetime.
 */
namespace Solrovia.Unison.Common.Dependency
{
    public interface IDependencyBuilder
    {
        IDependencyBuilder As<TAs>();
        void InstancePerDependency();
        void SingleInstance();
    }
}
