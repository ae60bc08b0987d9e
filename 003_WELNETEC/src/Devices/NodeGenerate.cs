/*
 * Builds or refreshes a tree of nodes from NodeGenerateData items, processing them in batches,
 * each inside its own transaction scope. DoTask turns each item into a node through CreateNode; an
 * override may return an existing node (nonzero Pk) or null. New nodes are inserted and held on
 * the device's NoStartNodeList. EndBatch submits, lets SavePPageData add data, submits again, then
 * completes the transaction and marks the batch's items as committed. Once all items are done,
 * nodes under RootParentNode that this run did not produce go to HandleUnusedNodes. New,
 * committed, enabled nodes are then started exactly once.
 */
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Support;
using WELNETEC.DataAccessLayer;
using NeoLinq;
using WELNETEC.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace WELNETEC.Devices
{
    public class NodeGenerateData
    {
        private Node m_pParentNode;

        /// <summary>
        /// Throws if pNodeType is null. Null name, label and description become empty strings, and
        /// the item starts with no children, not unused and not disabled.
        /// </summary>
        public NodeGenerateData(NodeType pNodeType, string strName, string strLabel, string strDescription)
        {
            if (pNodeType == null)
                throw new Exception(string.Format("NodeType can not be null for {0}", strName));
            NodeType = pNodeType;
            Name = (strName == null) ? string.Empty : strName;
            Label = (strLabel == null) ? string.Empty : strLabel;
            Description = (strDescription == null) ? string.Empty : strDescription;
            ChildData = new List<NodeGenerateData>();
            Unused = false;
            IsDisabled = false;
        }

        public NodeGenerateData(NodeType pNodeType, string strName) : this(pNodeType, strName, string.Empty, string.Empty)
        {
        }

        public Node Node { get; internal set; }
        public NodeType NodeType { get; private set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public string Instruction { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsNew { get; internal set; }
        public NodeGenerateData ParentData { get; internal set; }
        public List<NodeGenerateData> ChildData { get; internal set; }
        public Node ParentNode
        {
            // An explicitly set parent node wins. Otherwise the parent item's Node is used, which
            // stays null until that parent's task has run in DoTask.
            get { return m_pParentNode != null ? m_pParentNode : ParentData?.Node; }
            set { m_pParentNode = value; }
        }
        /// <summary>
        /// Set only after the transaction of this item's batch has completed; StartNodes skips
        /// items where it is false.
        /// </summary>
        internal bool Committed { get; set; }
        /// <summary>
        /// Set when CreateNode returns null or the parent item is unused, so an unused item's whole
        /// subtree is skipped.
        /// </summary>
        public bool Unused { get; internal set; }

    }

    public class NodeGenerateTask<TDevice, TData> : MethodCallTask<TDevice, TData> where TDevice : BaseDevice where TData : NodeGenerateData
    {
        private NeoTransactionScope m_pTransaction;

        public NodeGenerateTask(TDevice pDevice, MethodCallData pMethodCallData, int iIntervallMilliseconds, int iBatchSize)
            : base(pDevice, pMethodCallData, iIntervallMilliseconds, iBatchSize)
        {
            CurrentBatchTasks = new List<TData>();
            GeneratedNodes = new List<Node>();
        }

        /// <summary>
        /// Defaults to a 200 millisecond interval and batches of 100.
        /// </summary>
        public NodeGenerateTask(TDevice pDevice, MethodCallData pMethodCallData) : this(pDevice, pMethodCallData, 200, 100)
        {
        }

        public Node RootParentNode { get; set; }

        /// <summary>
        /// Links child and parent items both ways before queuing the child. If the parent's node
        /// does not exist yet when the child runs, ParentNode is null and CreateNode falls back to
        /// RootParentNode.
        /// </summary>
        public virtual TData AddTask(TData pParentTask, TData pTask)
        {
            pTask.ParentData = pParentTask;
            pParentTask.ChildData.Add(pTask);
            AddTask(pTask);
            return pTask;
        }

        /// <summary>
        /// Builds a new, enabled node of the item's type for this device, with no folder. Its
        /// parent is the item's ParentNode, or RootParentNode when that is null, and it copies that
        /// parent's segmentation profile. RootParentNode must therefore be set whenever an item has
        /// no parent node.
        /// </summary>
        protected virtual Node CreateNode(TData pTask)
        {
            var pNode = new Node()
            {
                Device = Device.DeviceObject,
                NodeType = pTask.NodeType,
                Name = pTask.Name,
                Label = pTask.Label,
                Description = pTask.Description,
                Instruction = pTask.Instruction,
                Folder = null,
                Enabled = true
            };

            if (pTask.ParentNode != null)
                pNode.Parent = pTask.ParentNode;
            else
                pNode.Parent = RootParentNode;

            pNode.SegmentationProfile = pNode.Parent.SegmentationProfile;

            return pNode;
        }

        /// <summary>
        /// Called once per item in the batch, after the first submit has written the batch's nodes;
        /// the second submit in EndBatch saves what it adds.
        /// </summary>
        protected virtual void SavePPageData(TData pTask)
        {
            // Override to save ppage data to nodes
        }

        protected override void DoTask(TData pTask)
        {
            // Unused propagates down the tree: a child of unused data is marked unused and
            // produces no node.
            if (pTask.ParentData != null && pTask.ParentData.Unused)
            {
                pTask.Unused = true;
                return;
            }

            // Generation stops with an exception if the item's parent node or the root has been
            // deleted.
            if (pTask.ParentNode != null && pTask.ParentNode.IsDeleted)
                throw new Exception(Resources.NodeGenerate_ParentDeleted);

            if (RootParentNode.IsDeleted)
                throw new Exception(Resources.NodeGenerate_ParentDeleted);

            Node pNode = CreateNode(pTask);

            // A null from CreateNode means this item yields no node.
            if (pNode == null)
            {
                pTask.Unused = true;
                return;
            }

            // A zero Pk marks a node that has not been stored yet.
            pTask.IsNew = (pNode.Pk == 0);
            pTask.Node = pNode;

            // New nodes are queued for insert, initialised on the device and added to
            // NoStartNodeList. CleanupNoStartList takes them off that list again before StartNodes
            // runs.
            if (pTask.IsNew)
            {
                pNode.Init = true;
                MainDB.Nodes.InsertOnSubmit(pNode);
                Device.InitNode(pNode, true);
                Device.NoStartNodeList.Add(pNode);
            }

            // The DeleteData flag is cleared on every generated node, new or existing.
            pNode.NodeFlags &= ~NodeFlags.DeleteData;

            CurrentBatchTasks.Add(pTask);

            // Recorded so TasksFinished can tell which nodes under the root were not produced by
            // this run.
            GeneratedNodes.Add(pTask.Node);
        }

        protected List<TData> CurrentBatchTasks { get; private set; }

        /// <summary>
        /// Each batch gets a fresh transaction scope. EndBatch completes it, and AbortBatch
        /// disposes it without completing it.
        /// </summary>
        protected override void BeginBatch()
        {
            base.BeginBatch();

            m_pTransaction = MainDB.CreateTransactionScope();
        }

        protected override void EndBatch()
        {
            // The first submit stores the batch's nodes before SavePPageData runs, and the second
            // submit stores whatever SavePPageData added.
            MainDB.SubmitChanges();

            foreach (TData pTask in CurrentBatchTasks)
            {
                SavePPageData(pTask);
            }

            MainDB.SubmitChanges();

            base.EndBatch();

            // Runs after the base EndBatch but while the transaction is still open, so its work
            // belongs to the same batch.
            BeforeTransactionComplete();

            m_pTransaction.Complete();
            m_pTransaction.Dispose();

            // Items are marked committed only after Complete, which is what allows StartNodes to
            // start them.
            foreach (TData pTask in CurrentBatchTasks)
            {
                pTask.Committed = true;
            }

            CurrentBatchTasks.Clear();

            Device.DebugLog(string.Format("{0:0.0} nodes created/second ({1}%))", GetTasksPerSecond(), (int)(100 * GetPercentDone())), DebugLevel.Warning);
        }

        protected virtual void BeforeTransactionComplete()
        {
        }

        protected override void TasksFinished()
        {
            // Loads every non-deleted node whose TreePath starts with the root's, except the root
            // itself, then keeps those not in GeneratedNodes. Example: if the root has five such
            // descendants and four were generated, the fifth goes to HandleUnusedNodes. The query
            // is lazy, so HandleUnusedNodes must enumerate it before returning, because
            // GeneratedNodes is set to null afterwards.
            IEnumerable<Node> pUnusedNodes = (from n in MainDB.Nodes.Where(n => n.TreePath.StartsWith(RootParentNode.TreePath) && !n.IsDeleted && n != RootParentNode).ToList()
                                              where !GeneratedNodes.Contains(n)
                                              select n);
            HandleUnusedNodes(pUnusedNodes);

            // Nodes are started before the base finishing step. NodesStarted stops Cleanup from
            // starting them a second time.
            StartNodes();

            base.TasksFinished();

            GeneratedNodes = null;

            Device.DebugLog(string.Format("Node generation finished! {0} nodes created in {1:0.0} seconds", FinishedTaskCount, TotalRunTime.TotalSeconds), DebugLevel.Info);
        }

        protected virtual void HandleUnusedNodes(IEnumerable<Node> pUnusedNodes)
        {
        }

        /// <summary>
        /// Disposes the scope without Complete and rejects pending changes in the context. The
        /// batch's items stay uncommitted, so StartNodes will not start their nodes.
        /// </summary>
        protected override void AbortBatch(Exception E)
        {
            if (m_pTransaction != null)
            {
                m_pTransaction.Dispose();
                m_pTransaction = null;
            }

            MainDB.RejectChanges();
            base.AbortBatch(E);

            Device.DebugLog(string.Format("Exception in node generation ({0})", E), DebugLevel.Error);
        }


        /// <summary>
        /// Also starts nodes, for example when TasksFinished was never reached. StartNodes runs
        /// only once, whichever of the two calls it first.
        /// </summary>
        protected override void Cleanup()
        {
            StartNodes();
            base.Cleanup();
        }

        private bool NodesStarted { get; set; }

        /// <summary>
        /// Runs at most once. It first takes every item's node off NoStartNodeList, then starts
        /// only nodes that are committed, new and enabled. The last argument is true unless the
        /// device reports the node as syncing.
        /// </summary>
        private void StartNodes()
        {
            if (NodesStarted)
                return;

            NodesStarted = true;

            CleanupNoStartList();

            foreach (TData pTask in Tasks)
            {
                if (pTask.Node != null && pTask.Committed && pTask.IsNew && pTask.Node.Enabled)
                {
                    Device.StartNode(pTask.Node, true, !Device.IsNodeSyncing(pTask.Node));
                }
            }
        }

        private List<Node> GeneratedNodes { get; set; }

        /// <summary>
        /// Goes over all items, committed or not, so nodes from aborted batches also leave the
        /// list.
        /// </summary>
        private void CleanupNoStartList()
        {
            // Remove nodes from NoStartList if something went wrong
            foreach (TData pTask in Tasks)
            {
                if (pTask.Node != null)
                {
                    Device.NoStartNodeList.Remove(pTask.Node);
                }
            }
        }
    }
}
