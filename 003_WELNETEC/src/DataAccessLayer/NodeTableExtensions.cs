/*
 * Extension methods on the Node table that build queries over the node tree, using TreePath
 * prefixes or Parent links, and filter by node types, categories, flags and stored parameter
 * values. Other methods here create, retarget and delete NodeRelation rows, both general relations
 * and zone memberships. Many methods cast the table's Context to WELNETEC4Main to reach sibling
 * tables and database functions. Query methods return IQueryable values that are not run until
 * enumerated. Mutating methods register inserts or deletes on the context tables and return the
 * affected relation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Abstractions = Solrovia.Unison.Abstractions;

namespace WELNETEC.DataAccessLayer
{
    public static class NodeTableExtensions
    {
        /// <summary>
        /// Will return the top level node of the given device in the Node table that is not deleted.
        /// </summary>
        /// <param name="pTable">the table of nodes to search in</param>
        /// <param name="pDevice">the device whose root node is requested</param>
        /// <returns>returns the first node of the requested Device that is the top level node i.e root.</returns>
        public static Node FindRootNode(this DatabaseTable<Node> pTable, Device pDevice)
        {
            // Parent == null marks a top-level node. If several undeleted roots exist,
            // FirstOrDefault picks one with no ordering applied, and null comes back when none
            // exists.
            return pTable.Where(n => n.Device == pDevice && n.Parent == null && !n.IsDeleted).FirstOrDefault();
        }

        /// <summary>
        /// The root node of the reserved device.
        /// </summary>
        public static Node GetReservedRoot(this DatabaseTable<Node> pTable)
        {
            // The cast throws InvalidCastException when the table's context is not a
            // WELNETEC4Main.
            return pTable.FindRootNode(((WELNETEC4Main)pTable.Context).Devices.GetReservedDevice());
        }

        /// <summary>
        /// Walks the in-memory Parent chain upward starting at pChild's parent, so pChild itself
        /// never matches, and returns null once the chain ends. Example: child → A(type X) → B(type
        /// Y) → root, asking for Y returns B on the second step.
        /// </summary>
        public static Node FindParentNode(this DatabaseTable<Node> pTable, Node pChild, NodeType pParentNodeType)
        {
            Node parent;
            parent = pChild.Parent;
            while (parent != null)
            {
                if (parent.NodeType == pParentNodeType)
                {
                    return parent;
                }
                parent = parent.Parent;
            }
            return null;
        }

        public static IQueryable<Node> GetBranch(this DatabaseTable<Node> pTable, Node pStartNode)
        {
            // Matches by TreePath prefix, so the start node matches its own path and is part of
            // the result. Deleted nodes are not filtered out here.
            return pTable.Where(n => n.TreePath.StartsWith(pStartNode.TreePath));
        }

        /// <summary>
        /// Returns only the nodes that are included in the given node type category.
        /// </summary>
        /// <param name="pTable">the main table for the nodes</param>
        /// <param name="eCategory">relevant category to look for</param>
        /// <returns>a queryable list of nodes that are matching the category</returns>
        public static IQueryable<Node> GetNodesByCategory(this DatabaseTable<Node> pTable, Abstractions.Enums.NodeTypeCategory eCategory)
        {
            // No deletion or parent filter is applied: every node whose type is in the category is
            // returned.
            return pTable.Where(n => n.NodeType.Category == eCategory);
        }


        public static IQueryable<Node> FindNodesByCategory(this DatabaseTable<Node> pTable, Node pParent, bool bRecursive, Abstractions.Enums.NodeTypeCategory eCategory)
        {
            // Recursive with a parent searches the subtree by TreePath prefix, including the
            // parent if its own category matches. Recursive without a parent searches the whole
            // table. Non-recursive compares Parent directly, which with a null parent yields
            // top-level nodes.
            if (bRecursive && pParent != null)
            {
                return pTable.Where(n => n.TreePath.StartsWith(pParent.TreePath) && n.NodeType.Category == eCategory);
            }
            else if (bRecursive && pParent == null)
            {
                return pTable.Where(n => n.NodeType.Category == eCategory);
            }
            return pTable.Where(n => n.Parent == pParent && n.NodeType.Category == eCategory);
        }

        public static IQueryable<Node> FindNodesByTypes(this DatabaseTable<Node> pTable, Node pParent, bool bRecursive, params NodeType[] arNodeTypes)
        {
            if (bRecursive && pParent != null)
            {
                // Unlike the category and flag searches, the subtree case leaves out pParent
                // itself through n != pParent.
                return pTable.Where(n => n.TreePath.StartsWith(pParent.TreePath) && n != pParent).In(n => n.NodeType, arNodeTypes);
            }
            else if (bRecursive && pParent == null)
            {
                return pTable.Select(n => n).In(n => n.NodeType, arNodeTypes);
            }
            // Non-recursive with a null parent, this matches only top-level nodes of the listed
            // types.
            return pTable.Where(n => n.Parent == pParent).In(n => n.NodeType, arNodeTypes);
        }

        /// <summary>
        /// Retrieves a collection of nodes associated with the specified parent node and node type flags, with optional
        /// recursive traversal of the node hierarchy.
        /// </summary>
        /// <remarks>The flags are evaluated using a bitwise AND operation, and only nodes with matching flags
        /// are included in the result set.</remarks>
        /// <param name="pTable">
        /// The table containing node data to search within.
        /// </param>
        /// <param name="pParent">
        /// The parent node whose children are to be filtered. If null and <paramref name="bRecursive"/> is true, the entire
        /// hierarchy is considered.
        /// </param>
        /// <param name="bRecursive">
        /// true to include all descendants of the specified parent node in the search; false to include only direct
        /// children.
        /// </param>
        /// <param name="eFlags">
        /// A bitwise combination of node type flags used to filter the nodes. Only nodes whose type flags match the specified
        /// criteria are included in the result.
        /// </param>
        /// <returns>
        /// An <see cref="IQueryable{Node}"/> that yields the nodes matching the specified parent, recursion, and type
        /// flag criteria.
        /// </returns>
        public static IQueryable<Node> FindNodesByTypeFlags(this DatabaseTable<Node> pTable, Node pParent, bool bRecursive, Abstractions.Enums.NodeTypeFlags eFlags)
        {
            // A node matches when its type shares at least one bit with eFlags. With eFlags = A|B,
            // a type flagged only B gives B, which is non-zero, so it is kept. An eFlags of zero
            // matches nothing.
            if (bRecursive && pParent != null)
            {
                return pTable.Where(n => n.TreePath.StartsWith(pParent.TreePath) && (n.NodeType.TypeFlags & eFlags) != 0);
            }
            else if (bRecursive && pParent == null)
            {
                return pTable.Where(n => (n.NodeType.TypeFlags & eFlags) != 0);
            }
            return pTable.Where(n => n.Parent == pParent && (n.NodeType.TypeFlags & eFlags) != 0);
        }

        public static IQueryable<Node> FindNodesByPPageData(this DatabaseTable<Node> pTable, Node pParent, bool bRecursive, int iValue, params NodeTypeParamDesc[] pDescs)
        {
            // Each typed overload reduces its value to text compared against NodeParams.Value and
            // delegates to the string overload; an int becomes its ToString() text.
            string value = iValue.ToString();
            return FindNodesByPPageData(pTable, pParent, bRecursive, value, pDescs);
        }
        public static IQueryable<Node> FindNodesByPPageData(this DatabaseTable<Node> pTable, Node pParent, bool bRecursive, Enum eValue, params NodeTypeParamDesc[] pDescs)
        {
            // The stored text must equal the ToString of whatever Support.Tools.GetEnumValue
            // returns for the enum.
            string value = Support.Tools.GetEnumValue(eValue).ToString();
            return FindNodesByPPageData(pTable, pParent, bRecursive, value, pDescs);
        }
        public static IQueryable<Node> FindNodesByPPageData(this DatabaseTable<Node> pTable, Node pParent, bool bRecursive, bool bValue, params NodeTypeParamDesc[] pDescs)
        {
            // Booleans are compared as "1" and "0", so true matches only parameters whose Value is
            // exactly "1".
            string value = bValue ? "1" : "0";
            return FindNodesByPPageData(pTable, pParent, bRecursive, value, pDescs);
        }
        public static IQueryable<Node> FindNodesByPPageData(this DatabaseTable<Node> pTable, Node pParent, bool bRecursive, string strValue, params NodeTypeParamDesc[] pDescs)
        {
            // Searches parameter rows rather than nodes: it keeps NodeParams whose Value equals
            // strValue exactly and whose descriptor passes the In filter against pDescs, then
            // projects each row to its Node. The three branches mirror the parent and recursion
            // cases of FindNodesByCategory, applied to np.Node.
            WELNETEC4Main context = (WELNETEC4Main)pTable.Context;
            if (bRecursive && pParent != null)
            {
                return context.NodeParams.Where(np => np.Node.TreePath.StartsWith(pParent.TreePath) && np.Value == strValue).In(np => np.NodeTypeParamDesc, pDescs).Select(np => np.Node);
            }
            else if (bRecursive && pParent == null)
            {
                return context.NodeParams.Where(np => np.Value == strValue).In(np => np.NodeTypeParamDesc, pDescs).Select(np => np.Node);
            }
            // No Distinct is applied, so a node with two matching parameter rows appears twice.
            return context.NodeParams.Where(np => np.Node.Parent == pParent && np.Value == strValue).In(np => np.NodeTypeParamDesc, pDescs).Select(np => np.Node);
        }


        public static NodeRelation SetNodeRelation(this DatabaseTable<Node> pThis, Node pOwnerNode, Node pTargetNode, Abstractions.Enums.RelationGlobalType eGlobalType, int? iLocalType = null, string strSettings = "")
        {
            // Reuses the relation that GetNodeRelation finds for this owner and type instead of
            // adding another, so repeated calls with new targets retarget the same row.
            WELNETEC4Main context = (WELNETEC4Main)pThis.Context;

            // Checked before any lookup, so a deleted owner throws even when pTargetNode is null
            // and the call would only delete.
            if (pOwnerNode.IsDeleted)
                throw (new Exception("Can't create a relation to a deleted owner!"));

            // With iLocalType null, the lookup matches any LocalType, and the assignment below
            // then writes 0. Example: an existing relation with LocalType 3, retargeted by a call
            // without a local type, ends with LocalType 0.
            NodeRelation node = GetNodeRelation(pThis, pOwnerNode, eGlobalType, iLocalType);
            if (node != null)
            {
                // A null target means removal: the found relation is passed to DeleteOnSubmit and
                // returned, so the caller sees what was dropped.
                if (pTargetNode == null)
                {
                    context.NodeRelations.DeleteOnSubmit(node);
                    return node;
                }
                // Same target by reference and identical settings: returns without assigning any
                // field.
                if (node.TargetNode == pTargetNode && node.Settings == strSettings)
                    return node;
            }
            // No existing relation and no target: nothing is created and null is returned.
            if (pTargetNode == null)
                return null;
            if (node == null)
            {
                // A new relation is registered for insertion before its fields are set; the
                // assignments below serve both new and reused rows.
                node = new NodeRelation();
                context.NodeRelations.InsertOnSubmit(node);
            }
            node.OwnerNode = pOwnerNode;
            node.TargetNode = pTargetNode;
            node.GlobalType = eGlobalType;
            node.LocalType = iLocalType ?? 0;
            node.Settings = strSettings;
            return node;
        }

        public static IQueryable<NodeRelation> GetNodeRelations(this DatabaseTable<Node> pThis, Node pOwnerNode)
        {
            // Returns every relation owned by the node, across all global and local types, passed
            // through NotDeleted().
            return ((WELNETEC4Main)pThis.Context).NodeRelations.Where(nr => nr.OwnerNode == pOwnerNode).NotDeleted();
        }

        public static IQueryable<NodeRelation> GetNodeRelations(this DatabaseTable<Node> pThis, Node pOwnerNode, Abstractions.Enums.RelationGlobalType eGlobalType, int? iLocalType = null)
        {
            IQueryable<NodeRelation> query = ((WELNETEC4Main)pThis.Context).NodeRelations.Where(nr => nr.OwnerNode == pOwnerNode && nr.GlobalType == eGlobalType);
            // A null iLocalType adds no filter, so relations of every local type under the global
            // type are returned.
            if (iLocalType != null)
            {
                query = query.Where(nr => nr.LocalType == iLocalType);
            }

            return query.NotDeleted();
        }
        public static NodeRelation GetNodeRelation(this DatabaseTable<Node> pThis, Node pOwnerNode, Abstractions.Enums.RelationGlobalType eGlobalType, int? iLocalType = null)
        {
            // No ordering is applied, so with several matches this code does not fix which one
            // FirstOrDefault yields.
            return GetNodeRelations(pThis, pOwnerNode, eGlobalType, iLocalType).FirstOrDefault();
        }

        public static Node GetRelatedNode(this DatabaseTable<Node> pThis, Node pOwnerNode, Abstractions.Enums.RelationGlobalType eGlobalType, int? iLocalType = null)
        {
            // Null when no relation matches. A matching relation whose TargetNode is null also
            // gives null.
            NodeRelation relations = GetNodeRelation(pThis, pOwnerNode, eGlobalType, iLocalType);
            if (relations != null)
                return relations.TargetNode;
            return null;
        }
        public static IQueryable<NodeRelation> GetNodeRelationsFromTarget(this DatabaseTable<Node> pThis, Node pTargetNode, Node pParentRoot, Abstractions.Enums.RelationGlobalType eGlobalType, int? iLocalType = null)
        {
            // Reverse lookup from a target to its relations. pParentRoot limits owners to its
            // TreePath subtree, the root itself included.
            IQueryable<NodeRelation> query = ((WELNETEC4Main)pThis.Context).NodeRelations.Where(nr => nr.TargetNode == pTargetNode && nr.GlobalType == eGlobalType);
            if (pParentRoot != null)
            {
                query = query.Where(nr => nr.OwnerNode.TreePath.StartsWith(pParentRoot.TreePath));
            }
            if (iLocalType != null)
            {
                query = query.Where(nr => nr.LocalType == iLocalType);
            }
            return query.NotDeleted();
        }

        public static NodeRelation RemoveNodeRelation(this DatabaseTable<Node> pThis, Node pOwnerNode, Abstractions.Enums.RelationGlobalType eGlobalType, int? iLocalType = null)
        {
            WELNETEC4Main context = (WELNETEC4Main)pThis.Context;
            // Deletes only the one relation GetNodeRelation returns, leaving others of the same
            // type. Returns null when none was found.
            NodeRelation relation = GetNodeRelation(pThis, pOwnerNode, eGlobalType, iLocalType);
            if (relation != null)
            {
                context.NodeRelations.DeleteOnSubmit(relation);
            }
            return relation;
        }
        public static NodeRelation RemoveNodeRelation(this DatabaseTable<Node> pThis, Node pOwnerNode, Node pTargetNode, Abstractions.Enums.RelationGlobalType eGlobalType, int? iLocalType = null)
        {
            WELNETEC4Main context = (WELNETEC4Main)pThis.Context;
            // Here iLocalType is compared as given inside the single predicate, rather than being
            // skipped when null as in GetNodeRelations.
            NodeRelation relation = context.NodeRelations.Where(nr => nr.OwnerNode == pOwnerNode && nr.TargetNode == pTargetNode && nr.GlobalType == eGlobalType && nr.LocalType == iLocalType).NotDeleted().FirstOrDefault();
            if (relation != null)
            {
                context.NodeRelations.DeleteOnSubmit(relation);
            }
            return relation;
        }

        public static IQueryable<Node> GetZoneMembers(this DatabaseTable<Node> pThis, Node pOwnerNode)
        {
            // Throws for any owner outside the Zone category. Members are the targets of the
            // zone's ZoneMember relations of every local type.
            if (pOwnerNode.NodeType.Category != Abstractions.Enums.NodeTypeCategory.Zone)
                throw (new Exception("pOwnerNode is not a Zone"));

            return pThis.GetNodeRelations(pOwnerNode, Abstractions.Enums.RelationGlobalType.ZoneMember).Select(nr => nr.TargetNode);
        }
        public static IQueryable<Node> GetInversedZoneMembers(this DatabaseTable<Node> pThis, Node pTargetNode)
        {
            // The category check is on pTargetNode, and the result is the owners of ZoneMember
            // relations pointing at it.
            if (pTargetNode.NodeType.Category != Abstractions.Enums.NodeTypeCategory.Zone)
                throw (new Exception("pTargetNode is not a Zone"));

            return pThis.GetNodeRelationsFromTarget(pTargetNode, null, Abstractions.Enums.RelationGlobalType.ZoneMember).Select(nr => nr.OwnerNode);
        }
        public static NodeRelation SetZoneMember(this DatabaseTable<Node> pThis, Node pOwnerNode, Node pMember, string strSettings = "")
        {
            if (pOwnerNode.NodeType.Category != Abstractions.Enums.NodeTypeCategory.Zone)
                throw (new Exception("pOwnerNode is not a Zone"));
            if (pOwnerNode.IsDeleted || pMember.IsDeleted)
                throw (new Exception("Cannot create a member relation beteen deleted nodes!"));

            WELNETEC4Main context = (WELNETEC4Main)pThis.Context;
            // Looks up the exact owner and member pair, so one zone can hold many members.
            // SetNodeRelation, by contrast, reuses one relation per owner and type.
            NodeRelation relation = context.NodeRelations.Where(nr => nr.OwnerNode == pOwnerNode && nr.TargetNode == pMember && nr.GlobalType == Abstractions.Enums.RelationGlobalType.ZoneMember).NotDeleted().FirstOrDefault();
            if (relation == null)
            {
                relation = new NodeRelation();
                relation.OwnerNode = pOwnerNode;
                relation.TargetNode = pMember;
                relation.GlobalType = Abstractions.Enums.RelationGlobalType.ZoneMember;
                relation.LocalType = 0;
                context.NodeRelations.InsertOnSubmit(relation);
            }
            // Settings are overwritten on both new and existing relations; with the default
            // argument an existing member's settings become empty.
            relation.Settings = strSettings;

            return relation;
        }
        public static NodeRelation RemoveZoneMember(this DatabaseTable<Node> pThis, Node pOwnerNode, Node pMember)
        {
            if (pOwnerNode.NodeType.Category != Abstractions.Enums.NodeTypeCategory.Zone)
                throw (new Exception("pOwnerNode is not a Zone"));

            WELNETEC4Main context = (WELNETEC4Main)pThis.Context;
            // Unlike SetZoneMember, deleted owner or member nodes do not block removal; only the
            // Zone category is required.
            NodeRelation relation = context.NodeRelations.Where(nr => nr.OwnerNode == pOwnerNode && nr.TargetNode == pMember && nr.GlobalType == Abstractions.Enums.RelationGlobalType.ZoneMember).NotDeleted().FirstOrDefault();
            if (relation != null)
            {
                context.NodeRelations.DeleteOnSubmit(relation);
            }
            return relation;
        }
        public static IQueryable<Node> GetZonesByMember(this DatabaseTable<Node> pThis, Node pMember, Node pParentRoot = null)
        {
            // Owners of ZoneMember relations targeting pMember, optionally restricted to owners
            // inside pParentRoot's TreePath subtree.
            IQueryable<NodeRelation> query = ((WELNETEC4Main)pThis.Context).NodeRelations.Where(nr => nr.TargetNode == pMember && nr.GlobalType == Abstractions.Enums.RelationGlobalType.ZoneMember);
            if (pParentRoot != null)
            {
                query = query.Where(nr => nr.OwnerNode.TreePath.StartsWith(pParentRoot.TreePath));
            }

            return query.NotDeleted().Select(nr => nr.OwnerNode);
        }

        public static IQueryable<Node> FindNodesByTags(this DatabaseTable<Node> pThis, IEnumerable<Tag> pTags)
        {
            // tagQuery is pTags narrowed through InList and then to tags not marked deleted.
            IQueryable<Tag> tagQuery = ((WELNETEC4Main)pThis.Context).Tags.InList(e => e, pTags).Where(t => !t.IsDeleted);
            // A node qualifies when its non-deleted NodeTags cover every Pk in tagQuery: for tags
            // {T1, T2}, a node tagged only T1 is dropped. All over an empty tagQuery is true, so
            // an empty or fully deleted pTags returns every node.
            return ((WELNETEC4Main)pThis.Context).Nodes.Select(n => new { n, tags = n.NodeTags.Where(nt => !nt.IsDeleted).Select(nt => nt.Tag_fk) }).Where(item => tagQuery.All(t => item.tags.Contains(t.Pk))).Select(item => item.n);
        }
        public static string GetNodeData(this DatabaseTable<Node> pThis, Node pNode, string strName, string strDefault)
        {
            // FnGetNodeData is called with the node's Pk. Only a null result falls back to
            // strDefault, so an empty stored string is returned as is.
            string result = ((WELNETEC4Main)pThis.Context).FnGetNodeData(pNode.Pk, strName);
            if (result == null)
                return strDefault;
            return result;
        }
        /// <summary>
        /// Writes through the context's SpSetNodeData with the node's Pk and returns nothing.
        /// </summary>
        public static void SetNodeData(this DatabaseTable<Node> pThis, Node pNode, string strName, string strData)
        {
            ((WELNETEC4Main)pThis.Context).SpSetNodeData(pNode.Pk, strName, strData);
        }
        public static bool HasMethods(this DatabaseTable<Node> pThis, Node pNode)
        {
            // True when the node's type has at least one NodeTypeMethods row not marked deleted.
            return ((WELNETEC4Main)pThis.Context).NodeTypeMethods.Where(ntm => ntm.NodeType == pNode.NodeType && !ntm.IsDeleted).Any();
        }
    }
}
