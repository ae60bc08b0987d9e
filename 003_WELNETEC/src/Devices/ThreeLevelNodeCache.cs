/*
 * A three-level node cache: the first key resolves an owner node through BaseNodePPageCache, and
 * each owner gets its own TwoLevelNodeCache for the second and third keys. Descriptors for levels
 * two and three are resolved once, in the constructor, and shared by every element. If
 * LevelTwoParentNode is null, each owner node is the parent under which its level-two nodes are
 * searched. LevelThreeParentNode is handed on as the nested cache's level-two parent, so when it
 * is null, each level-two node becomes the parent of its level-three nodes.
 */
using System;
using NeoLinq;
using WELNETEC.DataAccessLayer;

namespace WELNETEC.Devices
{
    public class ThreeLevelNodeCacheElement<TKey1, TKey2>
    {
        /// <summary>
        /// Builds the nested cache with descriptors that are already resolved, through the internal
        /// constructor of TwoLevelNodeCache.
        /// </summary>
        internal ThreeLevelNodeCacheElement(Node pOwnerNode, BaseDevice pDevice, Node pParent, bool bRecursive, NodeTypeParamDesc[] pDescs, Node pLevelTwoParent, bool bLevelTwoRecursive, NodeTypeParamDesc[] pLevelTwoDescs)
        {
            OwnerNode = pOwnerNode;
            Cache = new TwoLevelNodeCache<TKey1, TKey2>(pDevice, pParent, bRecursive, pDescs, pLevelTwoParent, bLevelTwoRecursive, pLevelTwoDescs);
        }

        public Node OwnerNode { get; set; }
        public TwoLevelNodeCache<TKey1, TKey2> Cache { get; set; }
    }

    public class ThreeLevelNodeCache<TKey1, TKey2, TKey3> : BaseNodePPageCache<TKey1, ThreeLevelNodeCacheElement<TKey2, TKey3>>
    {
        /// <summary>
        /// Level one is resolved by the base constructor, and levels two and three by GetDescs, so
        /// a missing descriptor at any level throws during construction. Passing no level-three
        /// node types gives an empty params array, which GetDescs rejects.
        /// </summary>
        public ThreeLevelNodeCache(BaseDevice pDevice, Node pParent, bool bRecursive, Enum eDescID, NodeType[] pNodeTypes, Node pLevelTwoParent, bool bLevelTwoRecursive, Enum eLevelTwoDescID, NodeType[] pLevelTwoNodeTypes, Node pLevelThreeParent, bool bLevelThreeRecursive, Enum eLevelThreeDescID, params NodeType[] pLevelThreeNodeTypes)
            : base(pDevice, pParent, bRecursive, eDescID, pNodeTypes)
        {
            LevelTwoParentNode = pLevelTwoParent;
            LevelTwoRecursive = bLevelTwoRecursive;
            LevelTwoDescs = GetDescs(pDevice.MainDB, eLevelTwoDescID, pLevelTwoNodeTypes);

            LevelThreeParentNode = pLevelThreeParent;
            LevelThreeRecursive = bLevelThreeRecursive;
            LevelThreeDescs = GetDescs(pDevice.MainDB, eLevelThreeDescID, pLevelThreeNodeTypes);
        }

        /// <summary>
        /// Example: with LevelTwoParentNode null, key 7 resolving to node A creates an element
        /// whose level-two lookups search under A; otherwise they search under the shared
        /// LevelTwoParentNode.
        /// </summary>
        protected override ThreeLevelNodeCacheElement<TKey2, TKey3> CreateElement(TKey1 pKey, Node pNode)
        {
            if (LevelTwoParentNode == null)
                return new ThreeLevelNodeCacheElement<TKey2, TKey3>(pNode, OwnerDevice, pNode, LevelTwoRecursive, LevelTwoDescs, LevelThreeParentNode, LevelThreeRecursive, LevelThreeDescs);
            return new ThreeLevelNodeCacheElement<TKey2, TKey3>(pNode, OwnerDevice, LevelTwoParentNode, LevelTwoRecursive, LevelTwoDescs, LevelThreeParentNode, LevelThreeRecursive, LevelThreeDescs);
        }

        /// <summary>
        /// The base cache identifies each element by its owner node.
        /// </summary>
        protected override Node GetNodeFromElement(ThreeLevelNodeCacheElement<TKey2, TKey3> pElement)
        {
            return pElement.OwnerNode;
        }

        /// <summary>
        /// Returns null when the first key resolves to no element; otherwise the nested cache's
        /// TryGetNode decides.
        /// </summary>
        public Node TryGetLevelTwoNode(TKey1 pKey1, TKey2 pKey2)
        {
            ThreeLevelNodeCacheElement<TKey2, TKey3> pElement = TryGetElement(pKey1);
            if (pElement == null)
                return null;
            return pElement.Cache.TryGetNode(pKey2);
        }

        public Node GetLevelTwoNode(TKey1 pKey1, TKey2 pKey2)
        {
            return GetElement(pKey1).Cache.GetNode(pKey2);
        }

        /// <summary>
        /// The third level is the nested cache's second level, so the second and third keys are
        /// passed to its TryGetLevelTwoNode.
        /// </summary>
        public Node TryGetLevelThreeNode(TKey1 pKey1, TKey2 pKey2, TKey3 pKey3)
        {
            ThreeLevelNodeCacheElement<TKey2, TKey3> pElement = TryGetElement(pKey1);
            if (pElement == null)
                return null;
            return pElement.Cache.TryGetLevelTwoNode(pKey2, pKey3);
        }

        /// <summary>
        /// Unlike the Try variant, this goes through GetElement and the nested cache's Get methods
        /// rather than returning null.
        /// </summary>
        public Node GetLevelThreeNode(TKey1 pKey1, TKey2 pKey2, TKey3 pKey3)
        {
            return GetElement(pKey1).Cache.GetLevelTwoNode(pKey2, pKey3);
        }

        public Node LevelTwoParentNode { get; private set; }

        public bool LevelTwoRecursive { get; private set; }

        public NodeTypeParamDesc[] LevelTwoDescs { get; private set; }

        public Node LevelThreeParentNode { get; private set; }

        public bool LevelThreeRecursive { get; private set; }

        public NodeTypeParamDesc[] LevelThreeDescs { get; private set; }
    }
}
