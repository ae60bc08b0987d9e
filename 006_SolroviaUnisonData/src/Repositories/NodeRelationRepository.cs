/*
 * Reads node relations with both end nodes, their node types and their segmentation profiles
 * loaded in the same query. It also finds relations changed within a version window. A relation
 * counts as changed when its own version or either end node's version falls in the window, so
 * editing a node brings back every relation attached to it. The ChangesSince overrides apply the
 * public ChangesSinceInQuery filters to the included Query, and callers can apply those filters to
 * their own queries too.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class NodeRelationRepository : QueryRepositoryBase<NodeRelation>, INodeRelationRepository
    {
        public NodeRelationRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true, int devicePk = 0)
            : base(dbContext, allowProxyCreation, devicePk)
        {
        }

        public override IQueryable<NodeRelation> ChangesSince(long fromVersion)
        {
            return ChangesSinceInQuery(Query(), fromVersion);
        }

        public override IQueryable<NodeRelation> ChangesSince(long fromVersion, long toVersion)
        {
            return ChangesSinceInQuery(Query(), fromVersion, toVersion);
        }

        /// <summary>
        /// The six Include calls load both end nodes with their types and profiles eagerly, so
        /// results from GetAllForOwnerNode and the change filters arrive with that data already
        /// loaded.
        /// </summary>
        public override IQueryable<NodeRelation> Query()
        {
            return base.Query()
                .Include(nr => nr.OwnerNode).Include(nr => nr.OwnerNode.NodeType).Include(nr => nr.OwnerNode.SegmentationProfile)
                .Include(nr => nr.TargetNode).Include(nr => nr.TargetNode.NodeType).Include(nr => nr.TargetNode.SegmentationProfile);
        }

        /// <summary>
        /// Get all the node relations for the node with primary key <paramref name="ownerNodeFk"/> and all the versions of this data ever stored
        /// </summary>
        /// <param name="ownerNodeFk">Primary key of the owner node</param>
        /// <returns>Enumerable data object</returns>
        public IEnumerable<NodeRelation> GetAllForOwnerNode(int ownerNodeFk)
        {
            return Query().Where(nr => nr.OwnerNodeFk == ownerNodeFk);
        }

        public IQueryable<NodeRelation> ChangesSinceInQuery(IQueryable<NodeRelation> query, long fromVersion)
        {
            return query
                .Where(
                    nr => nr.Version > fromVersion ||
                        ((nr.TargetNode != null) && (nr.TargetNode.Version > fromVersion)) ||
                        ((nr.OwnerNode != null) && (nr.OwnerNode.Version > fromVersion)));
        }

        /// <summary>
        /// Example: fromVersion 10 and toVersion 20 pick a relation at version 5 whose target node
        /// is at version 12, through the target-node clause. The null checks leave a relation with
        /// a missing end node to be matched on its own version and its other node alone.
        /// </summary>
        public IQueryable<NodeRelation> ChangesSinceInQuery(IQueryable<NodeRelation> query, long fromVersion, long toVersion)
        {
            return query
                .Where(
                    nr => (nr.Version > fromVersion && nr.Version <= toVersion) ||
                        ((nr.TargetNode != null) && (nr.TargetNode.Version > fromVersion) && (nr.TargetNode.Version <= toVersion)) ||
                        ((nr.OwnerNode != null) && (nr.OwnerNode.Version > fromVersion) && (nr.OwnerNode.Version <= toVersion)));
        }
    }
}
