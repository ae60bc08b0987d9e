/*
 * Exposes method entities through the shared query repository base, with nothing added beyond the
 * constructor.
 */
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class MethodRepository : QueryRepositoryBase<Method>, IMethodRepository
    {
        public MethodRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true)
            : base(dbContext, allowProxyCreation)
        {
        }
    }
}
