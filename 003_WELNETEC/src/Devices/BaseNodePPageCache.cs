/*
 * Base for caches that find a node by matching a key against a parameter value stored on that
 * node. Each cached node type has one descriptor for the same descriptor ID. A lookup turns the
 * key into a string and searches for a node under ParentNode, and the reverse lookup reads the key
 * back from the node's value for the first descriptor. When any descriptor this cache uses changes
 * on a node, the node is removed with RemoveNode. With null descriptors, reverse lookup returns
 * false and configuration changes are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NeoLinq;
using WELNETEC.DataAccessLayer;

namespace WELNETEC.Devices
{
    public abstract class BaseNodePPageCache<TKey, TValue> : BaseNodeCache<TKey, TValue> where TValue : class
    {
        internal BaseNodePPageCache(BaseDevice pDevice, Node pParent, bool bRecursive, NodeTypeParamDesc[] pDescs)
            : base(pDevice)
        {
            ParentNode = pParent;
            Recursive = bRecursive;
            Descs = pDescs;
        }

        /// <summary>
        /// Resolves the descriptors first, so construction fails as soon as a node type lacks the
        /// descriptor.
        /// </summary>
        public BaseNodePPageCache(BaseDevice pDevice, Node pParent, bool bRecursive, Enum eDescID, params NodeType[] pNodeTypes)
            : this(pDevice, pParent, bRecursive, GetDescs(pDevice.MainDB, eDescID, pNodeTypes))
        {
        }

        /// <summary>
        /// Builds one descriptor per node type, in the order of pNodeTypes, all for the same
        /// descriptor ID. Null node types return null, which TwoLevelNodeSlaveCache relies on. An
        /// empty array throws, and a missing descriptor throws with the node type and ID in the
        /// message. Example: two node types that both define the ID give a two-element array.
        /// </summary>
        protected static NodeTypeParamDesc[] GetDescs(WELNETEC4Main pMainDB, Enum eDescID, NodeType[]
            pNodeTypes)
        {
            if (pNodeTypes == null) 
                return null;

            if (pNodeTypes.Length < 1) 
                throw new ArgumentException("No nodetypes specified");

            List<NodeTypeParamDesc> pDescs = new List<NodeTypeParamDesc>();
            foreach (NodeType pNodeType in pNodeTypes)
            {
                NodeTypeParamDesc pDesc = pMainDB.NodeTypeParamDescs.GetNodeTypeParamDescByID(pNodeType, eDescID);
                if (pDesc == null)
                    throw new ArgumentException(string.Format("Descriptor for nodetype {0} with ID {1} not found", pNodeType, eDescID));
                pDescs.Add(pDesc);
            }

            return pDescs.ToArray();
        }

        /// <summary>
        /// Passes ParentNode, Recursive, the key as a string and Descs to FindNodesByPPageData,
        /// then drops deleted nodes and takes the first one left. If several nodes share the value,
        /// only one is returned; if none matches, the result is null.
        /// </summary>
        protected override Node LookupNode(TKey pKey)
        {
            return MainDB.Nodes.FindNodesByPPageData(ParentNode, Recursive, ConvertKeyToString(pKey), Descs).
                NotDeleted().FirstOrDefault();
        }

        protected override bool ReverseLookup(Node pNode, out TKey pKey)
        {
            if (Descs == null)
            {
                pKey = default(TKey);
                return false;
            }
            // Reads the value at the first descriptor's DescID from the node's int-keyed
            // property-page data and converts it with ConvertObjectToKey.
            pKey = ConvertObjectToKey(pNode.GetPropertyPageData<int>(MainDB)[Descs[0].DescID]);
            return true;
        }

        /// <summary>
        /// A direct cast, so the stored value must already be a boxed TKey; otherwise the cast
        /// throws. Override for other key types.
        /// </summary>
        protected virtual TKey ConvertObjectToKey(object pPPageValue)
        {
            return (TKey) pPPageValue;
        }

        /// <summary>
        /// The lookup compares this string with the stored value, so an override must format keys
        /// the way the values are stored.
        /// </summary>
        protected virtual string ConvertKeyToString(TKey pKey)
        {
            return pKey.ToString();
        }

        protected override void HandleNodeConfigChange(Node pNode, List<int> pChangedDescIDs)
        {
            if (Descs != null)
            {
                // Selects the DescIDs this cache uses for the node's own type. If any of them
                // changed, the node's key may no longer be valid, so the node is removed from the
                // cache.
                if ((from d in Descs where d.NodeType == pNode.NodeType select d.DescID).Intersect(pChangedDescIDs)
                    .Any())
                {
                    RemoveNode(pNode);
                }
            }
        }

        public Node ParentNode { get; private set; }

        public bool Recursive { get; private set; }

        public NodeTypeParamDesc[] Descs { get; private set; }
    }
}
