/*
 * Exposes devices through QueryRepositoryBase unchanged, adding no includes or change filters of
 * its own.
 */
using System.Data.Entity;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class DeviceRepository : QueryRepositoryBase<Device>, IDeviceRepository
    {
        public DeviceRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true) : base(dbContext, allowProxyCreation)
        {
        }
    }
}
