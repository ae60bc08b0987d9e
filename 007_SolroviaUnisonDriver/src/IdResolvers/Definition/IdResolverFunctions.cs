/*
 * Records which kind of id resolver has been defined. IsDeterministic or IsMapped builds a
 * functions object, lets the caller's action fill in its delegates, and then wraps it as
 * ResolverDefinition. Once a definition exists, any further call to either method throws.
 * ResolverDefinition stays null until one call completes; if the settings action throws, it also
 * stays null.
 */
using System;

namespace Solrovia.Unison.Driver.IdResolvers.Definition
{
    internal class IdResolverFunctions : IIdResolverFunctions
    {
        public IIdResolverDefinition ResolverDefinition { get; private set; }

        public IdResolverFunctions()
        {
            this.ResolverDefinition = null;
        }

        public void IsDeterministic(Action<IDeterministicResolverFunctions> settings)
        {
            if (ResolverDefinition != null)
            {
                throw new Exception("Resolver already defined");
            }

            var f = new DeterministicResolverFunctions();
            // The caller's action runs before ResolverDefinition is assigned, so the delegates are
            // set by the time the definition is built.
            settings(f);

            ResolverDefinition = new DeterministicResolver(f);
        }

        public void IsMapped(Action<IMappedReslolverFunctions> settings)
        {
            if (ResolverDefinition != null)
            {
                throw new Exception("Resolver already defined");
            }

            var f = new MappedResolverFunctions();
            settings(f);

            ResolverDefinition = new MappedResolver(f);
        }
    }
}
