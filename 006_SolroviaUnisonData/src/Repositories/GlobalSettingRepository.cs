/*
 * Exposes GlobalSetting entities through QueryRepositoryBase, handing the data context,
 * proxy-creation flag and device key unchanged to the base class.
 */
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{

    /// <summary>
    /// The constructor adds no logic of its own; devicePk stays 0 unless the caller supplies one.
    /// </summary>
    public class GlobalSettingRepository : QueryRepositoryBase<Model.Entities.GlobalSetting>, IGlobalSettingRepository
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GlobalSettingRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true, int devicePk = 0)
            : base(dbContext, allowProxyCreation, devicePk)
        {
            
        }

    }
    
}
