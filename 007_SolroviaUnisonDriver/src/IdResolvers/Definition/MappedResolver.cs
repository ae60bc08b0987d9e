/*
 * Wraps mapped resolver functions as the definition used by MappedIdResolverEngine. Each operation
 * is forwarded to the matching function: turning an id into a string for storage, parsing it back,
 * allocating a new id for a key from the last id issued and the ids in use, and testing for an
 * empty id.
 */
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.IdResolvers.Definition
{
    internal class MappedResolver : IMappedResolverDefinition, IIdResolverDefinition
    {
        private readonly IMappedReslolverFunctions _definition;

        public MappedResolver(IMappedReslolverFunctions definition)
        {
            _definition = definition;
        }

        public string Serialize(object id)
        {
            return _definition.Serialize(id);
        }

        public object Deserialize(string seed)
        {
            return _definition.Deserialize(seed);
        }

        public object AllocateNew(int pk, object lastAllocation, IEnumerable<object> currentAllocations)
        {
            return _definition.AllocateNew(pk, lastAllocation, currentAllocations);
        }

        public bool IsEmptyId(object id)
        {
            return _definition.IsEmptyId(id);
        }
    }
}
