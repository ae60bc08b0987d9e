/*
 * Exposes node types through the shared query repository base, with only a constructor here; the
 * proxy flag passes straight to the base.
 */
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class NodeTypeRepository : QueryRepositoryBase<NodeType>, INodeTypeRepository
    {
        ///<summary>
        /// Constructor
        ///</summary>
        ///<param name="dbContext">The Unison database context instance</param>
        public NodeTypeRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true)
            : base(dbContext, allowProxyCreation)
        {
        }
    }
}
