using System;

namespace Solrovia.Unison.Driver.IdResolvers
{
    /// <summary>
    /// Internal non-inline definition/implementation of a IdResolver which is set by *driver author* not user
    /// </summary>
    public interface IIdResolverFunctions
    {
        /// <summary>
        /// Register a deterministic resolver.  Parameter functions determine the supplied 
        /// </summary>
        void IsDeterministic(Action<IDeterministicResolverFunctions> settings);
        
        /// <summary>
        /// Register a property resolver implementation.  In a mapped resolver, all the responsiblity of allocation of an
        /// internal key from a global id (And vice-versa) is handled on this side of the API.
        /// </summary>
        void IsMapped(Action<IMappedReslolverFunctions> settings);
    }
}
