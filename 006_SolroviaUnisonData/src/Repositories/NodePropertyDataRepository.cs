using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    /// <summary>
    /// Repository for node property data with the full base operations, not only queries.
    /// </summary>
    public class NodePropertyDataRepository : FullRepositoryBase<NodePropertyData>, INodePropertyDataRepository
    {
        ///<summary>
        /// Constructor
        ///</summary>
        ///<param name="dbContext">The network database context instance</param>
        ///<param name="allowProxyCreation">Flag that indicates if proxy instances are to be used</param>
        public NodePropertyDataRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true)
            : base(dbContext, allowProxyCreation)
        {
        }
    }
}
