/*
 * A two-level node cache: the first key resolves an owner node through BaseNodePPageCache, and
 * each owner holds a NodeCache that finds second-level nodes by the second key. Second-level
 * searches run under LevelTwoParentNode, or under the owner node itself when that is null.
 * Level-two descriptors are resolved once and shared by every element. TwoLevelNodeSlaveCache
 * swaps the first-level lookup for a master cache's, so the two caches share first-level keys and
 * nodes.
 */
using System;
using NeoLinq;
using WELNETEC.DataAccessLayer;

namespace WELNETEC.Devices
{
    public class TwoLevelNodeCacheElement<TKey>
    {
        /// <summary>
        /// The nested NodeCache receives descriptors that are already resolved, so creating an
        /// element never looks descriptors up again.
        /// </summary>
        internal TwoLevelNodeCacheElement(Node pOwnerNode, BaseDevice pDevice, Node pParent, bool bRecursive, NodeTypeParamDesc[] pDescs)
        {
            OwnerNode = pOwnerNode;
            Cache = new NodeCache<TKey>(pDevice, pParent, bRecursive, pDescs);
        }
        
        public Node OwnerNode { get; set;}
        public NodeCache<TKey> Cache { get; set;}
    }

    public class TwoLevelNodeCache<TKey1, TKey2>: BaseNodePPageCache<TKey1, TwoLevelNodeCacheElement<TKey2>>
    {
        /// <summary>
        /// The internal constructor takes resolved descriptors; ThreeLevelNodeCacheElement uses it
        /// to pass on its own.
        /// </summary>
        internal TwoLevelNodeCache(BaseDevice pDevice, Node pParent, bool bRecursive, NodeTypeParamDesc[] pDescs, Node pLevelTwoParent, bool bLevelTwoRecursive, NodeTypeParamDesc[] pLevelTwoDescs)
            :base(pDevice, pParent, bRecursive, pDescs)
        {
            LevelTwoParentNode = pLevelTwoParent;
            LevelTwoRecursive = bLevelTwoRecursive;
            LevelTwoDescs = pLevelTwoDescs;
        }

        /// <summary>
        /// Both descriptor sets are resolved before construction. Passing no level-two node types
        /// gives an empty params array, which GetDescs rejects.
        /// </summary>
        public TwoLevelNodeCache(BaseDevice pDevice, Node pParent, bool bRecursive, Enum eDescID, NodeType[] pNodeTypes, Node pLevelTwoParent, bool bLevelTwoRecursive, Enum eLevelTwoDescID, params NodeType[] pLevelTwoNodeTypes)
            : this(pDevice, pParent, bRecursive, GetDescs(pDevice.MainDB, eDescID, pNodeTypes),
                pLevelTwoParent, bLevelTwoRecursive, GetDescs(pDevice.MainDB, eLevelTwoDescID, pLevelTwoNodeTypes))
        {
        }

        /// <summary>
        /// Same as the constructor above, with a null level-two parent, so every owner node becomes
        /// the parent of its own level-two lookups.
        /// </summary>
        public TwoLevelNodeCache(BaseDevice pDevice, Node pParent, bool bRecursive, Enum eDescID, NodeType[] pNodeTypes, bool bLevelTwoRecursive, Enum eLevelTwoDescID, params NodeType[] pLevelTwoNodeTypes)
            : this(pDevice, pParent, bRecursive, eDescID, pNodeTypes, null, bLevelTwoRecursive, eLevelTwoDescID, pLevelTwoNodeTypes)
        {
        }

        protected override TwoLevelNodeCacheElement<TKey2> CreateElement(TKey1 pKey, Node pNode)
        {
            // Example: with LevelTwoParentNode null and key 5 resolving to node B, lookups for
            // second keys under 5 search beneath B.
            if (LevelTwoParentNode == null)
                return new TwoLevelNodeCacheElement<TKey2>(pNode, OwnerDevice, pNode, LevelTwoRecursive, LevelTwoDescs);
            return new TwoLevelNodeCacheElement<TKey2>(pNode, OwnerDevice, LevelTwoParentNode, LevelTwoRecursive, LevelTwoDescs);
        }

        protected override Node GetNodeFromElement(TwoLevelNodeCacheElement<TKey2> pElement)
        {
            return pElement.OwnerNode;
        }

        /// <summary>
        /// Returns null if the first key has no element; otherwise the nested NodeCache's
        /// TryGetNode decides.
        /// </summary>
        public Node TryGetLevelTwoNode(TKey1 pKey1, TKey2 pKey2)
        {
            TwoLevelNodeCacheElement<TKey2> pElement = TryGetElement(pKey1);
            if (pElement == null)
                return null;
            return pElement.Cache.TryGetNode(pKey2);
        }

        public Node GetLevelTwoNode(TKey1 pKey1, TKey2 pKey2)
        {
            return GetElement(pKey1).Cache.GetNode(pKey2);
        }

        public Node LevelTwoParentNode { get; private set; }

        public bool LevelTwoRecursive { get; private set; }

        public NodeTypeParamDesc[] LevelTwoDescs { get; private set; }
    }

    public class TwoLevelNodeSlaveCache<TKey1, TKey2> : TwoLevelNodeCache<TKey1, TKey2>
    {
        /// <summary>
        /// Null level-one node types make GetDescs return null descriptors. The base class
        /// therefore ignores configuration changes at level one, and the two overrides below take
        /// the place of its lookups.
        /// </summary>
        public TwoLevelNodeSlaveCache(BaseDevice pDevice, BaseNodeCache<TKey1> pMasterCache, Node pLevelTwoParent, bool bLevelTwoRecursive, Enum eLevelTwoDescID, params NodeType[] pLevelTwoNodeTypes)
            : base(pDevice, null, false, null, null, pLevelTwoParent, bLevelTwoRecursive, eLevelTwoDescID,
                pLevelTwoNodeTypes)
        {
            MasterCache = pMasterCache;
        }

        /// <summary>
        /// The node for a first key comes from the master cache, not from a parameter-value search.
        /// </summary>
        protected override Node LookupNode(TKey1 pKey)
        {
            return MasterCache.TryGetNode(pKey);
        }

        /// <summary>
        /// Reverse lookup also comes from the master cache, because this cache has no level-one
        /// descriptors to read a key from.
        /// </summary>
        protected override bool ReverseLookup(Node pNode, out TKey1 pKey)
        {
            return MasterCache.TryGetKeyFromNode(pNode, out pKey);
        }

        public BaseNodeCache<TKey1> MasterCache { get; private set; }
    }
}
