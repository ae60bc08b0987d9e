/*
 * A mutable holder for the three delegates of a deterministic resolver, filled in by the settings
 * action passed to IdResolverFunctions.IsDeterministic.
 */
using System;

namespace Solrovia.Unison.Driver.IdResolvers.Definition
{
    internal class DeterministicResolverFunctions : IDeterministicResolverFunctions
    {
        public Func<int, object> CalculateId { get; set; }

        public Func<object, int> CalculatePk { get; set; }

        public Func<object, bool> IsEmptyId { get; set; }
    }
}
