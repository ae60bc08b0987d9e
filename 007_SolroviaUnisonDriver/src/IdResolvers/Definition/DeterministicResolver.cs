/*
 * Turns a set of deterministic resolver functions into a resolver definition. Each of the three
 * operations (id from key, key from id, and the empty-id test) is forwarded to the matching
 * function, and no state is kept.
 */
namespace Solrovia.Unison.Driver.IdResolvers.Definition
{
    internal class DeterministicResolver : IDeterministicResolverDefintion, IIdResolverDefinition
    {
        private readonly IDeterministicResolverFunctions _functions;

        public DeterministicResolver(IDeterministicResolverFunctions functions)
        {
            _functions = functions;
        }

        public object CalculateId(int pk)
        {
            return _functions.CalculateId(pk);
        }

        public int CalculatePk(object id)
        {
            return _functions.CalculatePk(id);
        }

        public bool IsEmptyId(object id)
        {
            return _functions.IsEmptyId(id);
        }
    }
}
