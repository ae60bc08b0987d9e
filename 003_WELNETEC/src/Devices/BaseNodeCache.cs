using System;
using System.Collections.Generic;
using System.Linq;
using WELNETEC;
using WELNETEC.DataAccessLayer;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;


namespace WELNETEC.Devices
{
    /// <summary>
    /// Base class for caches that map a key to a node.
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    public abstract class BaseNodeCache<TKey>
    {
        /// <summary>
        /// Called to retrieve the node from a TKey, typically by doing
        /// a database lookup
        /// </summary>
        /// <param name="pKey"></param>
        /// <returns></returns>
        protected abstract Node LookupNode(TKey pKey);

        /// <summary>
        /// Called to retrieve the TKey for a specified node, typically
        /// by doing a reverse lookup in the databaswe
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="pKey"></param>
        /// <returns>true if lookup was successfull false otherwise</returns>
        protected abstract bool ReverseLookup(Node pNode,out TKey pKey);

        /// <summary>
        /// Tries retrieving a node for a given TKey
        /// 
        /// Performs a cache lookup if the TKey has previously been
        /// requested. If not, it will request the LookupNode method
        /// to retrieve the node.
        /// 
        /// This method will never throw an exception, but returns
        /// null if the element cannot be found.  Gives and element
        /// back of the element for which a node was requested.
        /// </summary>
        /// <param name="pKey"></param>
        /// <returns>The node with TKey=pKey, or null if pKey cannot be resolved</returns>
        public abstract Node TryGetNode(TKey pKey);

        /// <summary>
        /// Gets a node for a given TKey
        /// 
        /// Performs a cache lookup if the TKey has previously been
        /// requested. If not, it will request the LookupNode method
        /// to retrieve the node.
        /// </summary>
        /// <param name="pKey"></param>
        /// <returns>The node with TKey=pKey</returns>
        public abstract Node GetNode(TKey pKey);

        /// <summary>
        /// Tries retrieving the TKey for a node.
        /// 
        /// Never throws an exception, but returns false
        /// if the node doesn't exist in the cache or it
        /// wasn't possible to retrieve the TKey
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="pKey"></param>
        /// <returns>True if pKey has been retrived, otherwise false</returns>
        public abstract bool TryGetKeyFromNode(Node pNode,out TKey pKey);

        /// <summary>
        /// Gets a TKey for an element for which a
        /// node was at some point retrived in the cache.
        /// 
        /// Throws a KeyNotFoundException if the node was
        /// not found in the cache nor was it posible to
        /// retrieve it.
        /// </summary>
        /// <param name="pNode"></param>
        /// <returns></returns>
        public abstract TKey GetKeyFromNode(Node pNode);
    }

    /// <summary>
    /// Internal item for a NodeCache.
    /// 
    /// The NodeCache allows for a device to retrieve a node based on
    /// an arbitrary indexer, either from the cache or by using an
    /// abstract LookupNode method.  In reverse the node cache also
    /// allows for retrieval of the indexer based on a node, again retrieved
    /// from the cache, or by using a reverse lookup if needed.
    /// 
    /// Generic query caching
    /// The nodecache can also be used to cache things than just a node. Here
    /// the side-key to GetNode has become the more generig TKey where the
    /// node is still firt-class and linked directly to the entry in the
    /// cache.
    /// 
    /// Furthermore the TValue element allows for storing whatever else from
    /// the database that needs to be cached.
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    public abstract class BaseNodeCache<TKey, TValue> : BaseNodeCache<TKey> where TValue : class
    {
        protected abstract TValue CreateElement(TKey pKey, Node pNode);
        protected abstract Node GetNodeFromElement(TValue pElement);

        protected Dictionary<TKey, TValue> Cache
        {
            get;
            private set;
        }

        protected BaseDevice OwnerDevice
        {
            get;
            private set;
        }

        protected WELNETEC4Main MainDB
        {
            get
            {
                return OwnerDevice.MainDB;
            }
        }

        public BaseNodeCache(BaseDevice pDevice)
        {
            OwnerDevice = pDevice;
            Cache = new Dictionary<TKey, TValue>();

            // Subscribes in the constructor. Disconnect must be called, or the device stops, to
            // release the handlers and the cache.
            OwnerDevice.OnNodeConfigEvent += new Action<WELNETEC.DataAccessLayer.Node, List<int>>(OwnerDevice_OnNodeConfigEvent);
            OwnerDevice.OnStopNodeEvent += new Action<WELNETEC.DataAccessLayer.Node>(OwnerDevice_OnStopNodeEvent);
            OwnerDevice.OnStopDevice += new Action(OwnerDevice_OnStopDevice);
        }

        private void AddToCache(TKey pKey, TValue pElement)
        {
            // Elements for deleted nodes are returned to the caller but never cached, so each
            // request for them looks them up again.
            if (!GetNodeFromElement(pElement).IsDeleted)
            {
                // Add throws if the key is already present. It is only called after a cache miss
                // on the same key.
                Cache.Add(pKey, pElement);
            }
        }

        /// <summary>
        /// version of TryGetElement that add TValue to cache... Maybe we're layering more than we should here.
        /// </summary>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public TValue TryGetElement(TKey pKey)
        {
            TValue rval = null;

            // A cached null is the same as a miss, which is why TValue is limited to reference
            // types.
            Cache.TryGetValue(pKey, out rval);

            if (rval == null)
            {
                Node pNode = LookupNode(pKey);
                if (pNode != null)
                {
                    rval = CreateElement(pKey, pNode);
                    AddToCache(pKey, rval);
                }
            }

            return rval;
        }

        /// <summary>
        /// version of GetElement that add TValue to cache... Maybe we're layering more than we should here.
        /// </summary>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public TValue GetElement(TKey pKey)
        {
            TValue pElement = TryGetElement(pKey);
            if (pElement != null)
            {
                return pElement;
            }

            throw new KeyNotFoundException(string.Format("Element with key {0} not found", pKey));
        }


        public override Node TryGetNode(TKey pKey)
        {
            TValue pElement = TryGetElement(pKey);
            if (pElement != null)
            {
                return GetNodeFromElement(pElement);
            }

            return null;
        }

        public override Node GetNode(TKey pKey)
        {
            return GetNodeFromElement(GetElement(pKey));
        }

        public override bool TryGetKeyFromNode(Node pNode, out TKey pKey)
        {
            return TryGetKeyFromNode(pNode, out pKey, false);
        }

        /// <summary>
        /// Version of GetKeyFromNode that can add a new TValue to cahce if not found.
        /// 
        /// To lower some code layer inversions we've introduced a bool flag to indicate if
        /// a node was supposed to be added to the cache... Not sure it's good one but it seems to work.
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="pKey"></param>
        /// <param name="bNoLookup"></param>
        /// <returns></returns>
        private bool TryGetKeyFromNode(Node pNode, out TKey pKey, bool bNoLookup)
        {
            // Linear scan comparing node references, so lookups cost O(n) in the cache size.
            foreach (KeyValuePair<TKey, TValue> ppEntry in Cache)
            {
                if (GetNodeFromElement(ppEntry.Value) == pNode)
                {
                    pKey = ppEntry.Key;

                    return true;
                }
            }

            // RemoveNode passes true so that removing a node never triggers a database lookup or a
            // new cache entry.
            if (bNoLookup)
            {
                pKey = default(TKey);
                return false;
            }


            if (ReverseLookup(pNode, out pKey))
            {
                // If the reverse-looked-up key is already cached for a different node, the cached
                // entry is kept.
                if (!Cache.ContainsKey(pKey))
                {
                    TValue pElement = CreateElement(pKey, pNode);
                    AddToCache(pKey, pElement);
                }

                return true;
            }

            return false;
        }

        public override TKey GetKeyFromNode(Node pNode)
        {
            TKey pKey;

            if (TryGetKeyFromNode(pNode, out pKey))
            {
                return pKey;
            }

            throw new KeyNotFoundException(string.Format("Key for node {0} not found", pNode));
        }

        /// <summary>
        /// Removes an entry from the cache, derived from the TKEY
        /// retrieved from the node.  I.e. the node k
        /// </summary>
        /// <param name="pNode"></param>
        /// <returns></returns>
        public bool RemoveNode(Node pNode)
        {
            TKey pKey;

            if (TryGetKeyFromNode(pNode, out pKey, true))
            {
                return Cache.Remove(pKey);
            }

            return false;
        }

        public bool RemoveKey(TKey pKey)
        {
            return Cache.Remove(pKey);
        }

        protected virtual void HandleNodeConfigChange(Node pNode, List<int> pChangedDescIDs)
        {
        }

        protected virtual void HandleNodeStop(Node pNode)
        {
            // Only deleted nodes are evicted. A stopped node that still exists keeps its entry.
            if (pNode.IsDeleted)
            {
                RemoveNode(pNode);
            }
        }

        void OwnerDevice_OnStopNodeEvent(Node obj)
        {
            HandleNodeStop(obj);
        }

        void OwnerDevice_OnNodeConfigEvent(Node arg1, List<int> arg2)
        {
            HandleNodeConfigChange(arg1, arg2);
        }

        void OwnerDevice_OnStopDevice()
        {
            Disconnect();
        }

        public void Disconnect()
        {
            // Running Disconnect a second time returns here and does nothing.
            if (OwnerDevice == null)
            {
                return;
            }

            OwnerDevice.OnNodeConfigEvent -= OwnerDevice_OnNodeConfigEvent;
            OwnerDevice.OnStopNodeEvent -= OwnerDevice_OnStopNodeEvent;
            OwnerDevice.OnStopDevice -= this.OwnerDevice_OnStopDevice;

            OwnerDevice = null;
            // After this, every lookup or removal throws NullReferenceException, because Cache is
            // null.
            this.Cache = null;
        }
    }
}
