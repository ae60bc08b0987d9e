/*
 * A resolver that computes ids and keys entirely through its definition and keeps no map. The
 * parameterless constructor uses DeterministicPkResolver. ResolvePk returns null for any id the
 * definition treats as empty and otherwise returns the computed key.
 */
using Solrovia.Unison.Driver.IdResolvers.Definition;

namespace Solrovia.Unison.Driver.IdResolvers.Engine
{
    internal class DeterministicIdResolverEngine : IScheduleIdResolver, IIdResolver, ICardProfileIdResolver, IAccessGroupIdResolver, IAccessScheduleIdResolver
    {
        private readonly IDeterministicResolverDefintion _behaviour;

        public DeterministicIdResolverEngine()
        {
            _behaviour = new DeterministicPkResolver();
        }

        public DeterministicIdResolverEngine(IDeterministicResolverDefintion definition)
        {
            _behaviour = definition;
        }

        public object ResolveId(int pk)
        {
            return _behaviour.CalculateId(pk);
        }

        public int? ResolvePk(object id)
        {
            if (_behaviour.IsEmptyId(id))
            {
                return null;
            }

            return _behaviour.CalculatePk(id);
        }
    }
}
