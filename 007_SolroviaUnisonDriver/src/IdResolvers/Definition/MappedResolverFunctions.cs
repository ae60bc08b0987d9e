/*
 * A mutable holder for the four delegates of a mapped resolver, filled in by the settings action
 * passed to IsMapped. AllocateNew receives the key, the last id issued and the ids currently in
 * use.
 */
using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.IdResolvers.Definition
{
    internal class MappedResolverFunctions : IMappedReslolverFunctions
    {
        public Func<object, string> Serialize { get; set; }

        public Func<string, object> Deserialize { get; set; }

        public Func<int, object, IEnumerable<object>, object> AllocateNew { get; set; }

        public Func<object, bool> IsEmptyId { get; set; }
    }
}
