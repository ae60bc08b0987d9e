/*
 * Exposes operators through the shared query repository base, forwarding the proxy flag and a
 * device key that defaults to 0.
 */
using System.Data.Entity;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class OperatorRepository : QueryRepositoryBase<Operator>, IOperatorRepository
    {
        public OperatorRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true, int devicePk = 0)
            : base(dbContext, allowProxyCreation, devicePk)
        {
        }
    }
}
