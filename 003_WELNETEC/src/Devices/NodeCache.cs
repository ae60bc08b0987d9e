using System;
using WELNETEC.DataAccessLayer;

namespace WELNETEC.Devices
{
    /// <summary>
    /// Cache that contains Nodes with configuration data stored in specific Properties (PPages / DescIDs)
    /// </summary>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    public class NodeCache<TKey> : BaseNodePPageCache<TKey, Node>
    {
        internal NodeCache(BaseDevice pDevice, Node pParent, bool bRecursive, NodeTypeParamDesc[] pDescs)
            : base(pDevice, pParent, bRecursive, pDescs)
        {
        }

        public NodeCache(BaseDevice pDevice, Node pParent, bool bRecursive, Enum eDescID, params NodeType[] pNodeTypes)
            : this(pDevice, pParent, bRecursive, GetDescs(pDevice.MainDB, eDescID, pNodeTypes))
        {
        }

        protected override Node CreateElement(TKey pKey, Node pNode)
        {
            return pNode;
        }

        protected override Node GetNodeFromElement(Node pElement)
        {
            return pElement;
        }
    }
}
