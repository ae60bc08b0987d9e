/*
 * Exposes GraphicViewPropertyData entities through FullRepositoryBase, handing the data context
 * and proxy-creation flag to the base class.
 */
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{

    /// <summary>
    /// Callers cannot choose a device key here, because the constructor always passes 0 as the
    /// third base argument.
    /// </summary>
    public class GraphicViewPropertyDataRepository : FullRepositoryBase<Model.Entities.GraphicViewPropertyData>, IGraphicViewPropertyDataRepository
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GraphicViewPropertyDataRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true)
            : base(dbContext, allowProxyCreation, 0)
        {
            
        }
    }
    
}
