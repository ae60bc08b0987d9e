/*
 * Lifetime choice for a registered type: a new instance per dependency, or one shared instance.
 */
namespace Solrovia.Unison.Common.Dependency
{
    public enum DependencyLifespan
    {
        InstancePerDependency = 0,
        SingleInstance = 1
    }
}
