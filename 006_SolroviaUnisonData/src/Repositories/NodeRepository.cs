/*
 * Gives full read and write access to nodes and adds a bulk clear that blanks every parameter
 * value whose description has a given name and belongs to a given node type.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class NodeRepository : FullRepositoryBase<Node>, INodeRepository
    {
        public NodeRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true)
            : base(dbContext, allowProxyCreation)
        {
        }

        /// <summary>
        /// Clears values of <see cref="NodeParam"/> with <paramref name="name"/>
        /// belonging to <see cref="Node"/>s of type <paramref name="nodeType"/> 
        /// </summary>
        public void ClearValuesFromNodeParam(NodeType nodeType, string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Matching parameters are queried from the context's NodeParams, and each value is set
            // to an empty string in parallel. This method makes no save call, so persisting the
            // change is up to the caller.
            Parallel.ForEach(UnisonDataContext.NodeParams.Where(np => np.NodeTypeParamDesc.NodeType_fk == nodeType.Pk && np.NodeTypeParamDesc.Name == name), 
                            delegate(NodeParam nodeParam)
                            {
                                nodeParam.Value = string.Empty;
                            });
        }
    }
}
