using System;

namespace Solrovia.Unison.Driver.IdResolvers
{
    /// <summary>
    /// Internal interface for the inline definition/implementation of a deterministic Id Resolver
    /// </summary>
    public interface IDeterministicResolverFunctions
    {
        /// <summary>
        /// Each delegate matches the same-named method of IDeterministicResolverDefintion.
        /// </summary>
        Func<int, object> CalculateId { get; set; }
        Func<object, int> CalculatePk { get; set; }
        Func<object, bool> IsEmptyId { get; set; }

    }
}
