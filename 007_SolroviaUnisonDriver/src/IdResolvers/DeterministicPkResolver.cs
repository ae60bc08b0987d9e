/*
 * Uses the pk itself as the id, boxed as an int.
 */
using Solrovia.Unison.Driver.IdResolvers.Definition;

namespace Solrovia.Unison.Driver.IdResolvers
{

    public class DeterministicPkResolver : IDeterministicResolverDefintion
    {
        public object CalculateId(int pk)
        {
            return pk;
        }

        public int CalculatePk(object id)
        {
            return (int) id;
        }

        public bool IsEmptyId(object id)
        {
            // Zero and negative values count as empty, and any id that is not a boxed int throws
            // on the cast.
            return id == null || (int) id < 1;
        }
    }
}
