/*
 * Represents one node in a device tree and persists it through a LINQ-style context, with each
 * mapped column backed by a field and each relation held as a foreign-key and reference pair. A
 * node's place in the tree is stored two ways: through Parent links and through TreePath, a
 * '/'-separated list of numeric node ids. The ancestry helpers read one or the other of these. For
 * property pages, the node's own parameter rows are merged with its node type's defaults.
 * ChangeNodeType checks that the new type keeps the old type's events and methods, then remaps or
 * deletes the node's parameters. Refresh copies values from a freshly loaded copy, and with
 * bAutoSyncOnly it touches only the columns that have private setters.
 */
using System;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Collections.Generic;
using System.Linq;
using WELNETEC.Support;
using System.Linq.Expressions;

namespace WELNETEC.DataAccessLayer
{
	using global::System.Data.Linq;
	using global::System.Data.Linq.Mapping;
	using global::System.Diagnostics;
	using global::System.Collections.Generic;
	using global::System.ComponentModel;
	using global::System.Runtime.Serialization;

	using Solrovia.Unison.Abstractions.Enums;

	using NeoLinq;



	[DataContract]
	public class Node : WelnetecEntity, IPPageObject, IComparable,
		Solrovia.Unison.Abstractions.Interfaces.IAreaOfResponsibilityObject,
		INotifyPropertyChanging, INotifyPropertyChanged,
		IFolderObject, ISegmentedObject, INamedObject,
		IContextEntity,
		Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity,
		Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity,
		Solrovia.Unison.Abstractions.Interfaces.INamedEntity,
		Solrovia.Unison.Abstractions.Interfaces.INode
	{
		#region New

		/// <summary>
		/// Builds an unsaved node (Pk is left unset). pParent may be null for a root node, in which
		/// case Device and SegmentationProfile stay null. Otherwise both are inherited from the
		/// parent, and the text columns start as empty strings.
		/// </summary>
		public static Node Create(Node pParent, NodeType pNodeType, string strName)
		{
			return new Node
			{
				Parent = pParent,
				NodeType = pNodeType,
				Device = pParent?.Device,
				Name = strName,
				Description = string.Empty,
				Instruction = string.Empty,
				Label = string.Empty,
				SegmentationProfile = pParent?.SegmentationProfile,
				Enabled = true
			};
		}

		#endregion

		#region Properties
		/// <summary>
		/// Not cached: each read re-runs Recent() on AlarmQueues and takes its first item, or null.
		/// </summary>
		public AlarmQueue AlarmQueue
		{
			get
			{
				return AlarmQueues.Recent().FirstOrDefault();
			}
		}

		private OperatorGroup m_pOperatorGroup;

		/// <summary>
		/// The first non-null result of the lookup is cached in m_pOperatorGroup. A null result is
		/// not cached, so later reads query again.
		/// </summary>
		public OperatorGroup OperatorGroup
		{
			get
			{
				if (m_pOperatorGroup == null)
				{
					m_pOperatorGroup = OperatorGroups.Recent().FirstOrDefault();
				}
				return m_pOperatorGroup;
			}
			set
			{
				// Sets the back-reference on the group before storing it, so both sides point at
				// each other. Assigning null only clears the cache.
				if (value != null)
				{
					value.Node = this;
				}
				m_pOperatorGroup = value;
			}
		}


		private HostMachine _hostMachine;

		/// <summary>
		/// An explicitly assigned value wins. Without one, every read queries HostMachines again,
		/// because the result is never stored.
		/// </summary>
		public HostMachine HostMachine
		{
			get
			{
				if (_hostMachine != null)
				{
					return _hostMachine;
				}

				return HostMachines.Recent().FirstOrDefault();
			}
			set
			{
				_hostMachine = value;
			}
		}

		private AreaOfResponsibility _AreaOfResponsibility;

		public AreaOfResponsibility AreaOfResponsibility
		{
			get
			{
				if (_AreaOfResponsibility != null)
				{
					return _AreaOfResponsibility;
				}

				return AreaOfResponsibilities.Recent().FirstOrDefault();
			}
			set
			{
				_AreaOfResponsibility = value;
			}
		}

		private NodeDefaultObject m_pNodeDefaultObjectRef;

		/// <summary>
		/// A cached object is ignored once it is marked deleted. The fallback queries the context
		/// directly for a non-deleted row whose Node_fk equals this Pk.
		/// </summary>
		public NodeDefaultObject NodeDefaultObject
		{
			get
			{
				if (m_pNodeDefaultObjectRef != null && !m_pNodeDefaultObjectRef.IsDeleted)
				{
					return m_pNodeDefaultObjectRef;
				}
				return Context.GetTable<NodeDefaultObject>().Where(o => o.Node_fk == Pk && !o.IsDeleted).FirstOrDefault();
			}
			set
			{
				m_pNodeDefaultObjectRef = value;
			}
		}

		public PresenceZone PresenceZone
		{
			get
			{
				return PresenceZones.Recent().FirstOrDefault();
			}
		}

		/// <summary>
		/// Returns null rather than an empty query when there are no recent zones, so callers must
		/// check for null. Only the first recent zone's users are returned.
		/// </summary>
		public IQueryable<PresenceZoneUser> PresenceZoneUsers
		{
			get
			{
				if (PresenceZones == null || !PresenceZones.Recent().Any())
				{
					return null;
				}

				return PresenceZones.Recent().First().PresenceZoneUsers.Recent();
			}
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Counts the node itself as a match when both paths are equal. The appended '/' stops
		/// "1/2" from matching "1/23". For example, this "1/2" gives the prefix "1/2/", so "1/2/5"
		/// is a match but "1/23/5" is not.
		/// </summary>
		public bool IsParentToByTreePath(Node pChild)
		{
			return pChild.TreePath == TreePath || pChild.TreePath.StartsWith(TreePath.TrimEnd('/') + "/");
		}

		/// <summary>
		/// Walks up from pChild through Parent references and tests each Parent_fk against this Pk.
		/// Passing this node itself gives false unless it lies below itself. Each step may load a
		/// parent through the reference getter.
		/// </summary>
		public bool IsParentTo(Node pChild)
		{
			for (var pParent = pChild; pParent != null && pParent.Parent != null; pParent = pParent.Parent)
			{
				if (pParent.Parent_fk == Pk)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The mirror of IsParentToByTreePath, and also true when the two paths are equal.
		/// </summary>
		public bool IsChildOf(Node pParent)
		{
			return TreePath == pParent.TreePath || TreePath.StartsWith(pParent.TreePath.TrimEnd('/') + "/");
		}

		/// <summary>
		/// Counts only the direct, non-deleted children in the given context, not deeper
		/// descendants.
		/// </summary>
		public int GetChildCount(WELNETEC4Main pDB)
		{
			return pDB.Nodes.Where(n => n.Parent_fk == this.Pk && !n.IsDeleted).Count();
		}

		/// <summary>
		/// Resolves each numeric id in TreePath to a node name and joins the names with '/',
		/// leaving this node out. A non-numeric segment, a missing node, an empty TreePath or a
		/// missing context all give an empty string. Example: path "1/4/9", where this node is 9
		/// and nodes 1 and 4 are named Root and Floor, gives "Root/Floor". With bIncludethis it
		/// gives "Root/Floor/" followed by Name.
		/// </summary>
		public string GetTreePathName(bool bIncludethis = false)
		{
			if (string.IsNullOrEmpty(TreePath))
				return string.Empty;

			WELNETEC4Main pDB = this.Context;
			if (pDB == null)
				return string.Empty;

			var strName = string.Empty;
			var strTreePath = TreePath;
			var Path = strTreePath.Split('/');

			// Empty segments from leading, trailing or doubled slashes are skipped rather than
			// treated as errors.
			foreach (var iPath in Path)
			{
				if (!string.IsNullOrEmpty(iPath))
				{
					int iID = 0;
					if (!int.TryParse(iPath, out iID))
					{
						return string.Empty;
					}

					Node pNode = pDB.Nodes.FindEntityById(iID);
					if (pNode == null)
					{
						return string.Empty;
					}

					// The first name found is taken without a separator, so the result has no
					// leading '/'.
					if (strName == string.Empty)
					{
						if (pNode != this)
						{
							strName = pNode.Name;
						}
					}
					else
					{
						if (pNode != this)
						{
							strName = strName + "/" + pNode.Name;
						}
					}
				}
			}

			// Appended unconditionally, so a node whose path holds only itself yields "/" plus
			// Name.
			if (bIncludethis)
			{
				strName = strName + "/" + Name;
			}
			return strName;
		}

		/// <summary>
		/// Recomputed on every read, which means one lookup per path segment each time.
		/// </summary>
		public string TreePathName
		{
			get
			{
				return GetTreePathName();
			}
		}

		/// <summary>
		/// iIndex counts raw Split segments, including empty ones. A non-numeric segment makes
		/// Convert.ToInt32 throw instead of returning null.
		/// </summary>
		public Node FindNodeByTreePathIndex(WELNETEC4Main pDB, int iIndex)
		{
			if (TreePath == null)
			{
				return null;
			}

			string[] Path = TreePath.Split('/');

			if (Path.Length == 0)
				return null;

			if (iIndex >= Path.Length)
			{
				return null;
			}

			int iID = System.Convert.ToInt32(Path.GetValue(iIndex));
			return pDB.Nodes.FindEntityById(iID);
		}

		/// <summary>
		/// Counts raw Split segments, so leading or trailing slashes add to the depth. For example,
		/// "1/4/9" gives 3 and "/1/4/9/" gives 5. A null path gives 0.
		/// </summary>
		public int GetTreePathDepth()
		{
			if (TreePath == null)
			{
				return 0;
			}
			return TreePath.Split('/').Length;
		}

		/// <summary>
		/// A node without a parent is its own root. Otherwise the result is the first parentless
		/// node on the same Device, which assumes one root per device.
		/// </summary>
		public Node GetRootNode(WELNETEC4Main pDB)
		{
			if (Parent == null) return this;

			return pDB.Nodes.Where(n => n.Parent == null && n.Device == this.Device).FirstOrDefault();
		}

		/// <summary>
		/// Uses this node's own MainDB context rather than one supplied by the caller.
		/// </summary>
		public Node RootNode
		{
			get
			{
				return GetRootNode(this.MainDB);
			}
		}

		#endregion

		/// <summary>
		/// True when any of the requested bits is set, not only when all of them are. For example,
		/// flags A|B tested against B|C gives true.
		/// </summary>
		public bool SupportFlags(NodeFlags eFlags)
		{
			return ((NodeFlags & eFlags) > 0) ? true : false;
		}

		/// <summary>
		/// Compares against string.Empty only, so a null Label counts as present. It then formats
		/// as " - Name", because string.Format renders null as an empty string.
		/// </summary>
		public string LabelName
		{
			get
			{
				if (Label != string.Empty && Name != string.Empty)
					return string.Format("{0} - {1}", Label, Name);
				else if (Label != string.Empty)
					return Label;

				return Name;
			}
		}

		/// <summary>
		/// Follows Parent links to the topmost ancestor and returns that ancestor's Name, or this
		/// node's own Name when it has no parent.
		/// </summary>
		public string DeviceName
		{
			get
			{
				if (Parent == null)
				{
					return Name;
				}
				Node pNode = Parent;
				while (pNode.Parent != null)
				{
					pNode = pNode.Parent;
				}
				return pNode.Name;
			}
		}

		public object Tag { get; set; }

		#region IComparable Members
		/// <summary>
		/// A null or non-Node argument sorts after this node. If either side is unsaved (Pk 0), the
		/// result is 0 only when Equals holds and -1 otherwise. Saved nodes order by Pk.
		/// </summary>
		public int CompareTo(object other)
		{
			Node p = other as Node;
			if (p == null)
			{
				return -1;
			}
			if (this.Pk == 0 || p.Pk == 0)
			{
				if (this.Equals(p))
				{ return 0; }
				return -1;
			}

			return this.Pk.CompareTo(p.Pk);
		}
		#endregion

		#region IPPageObject Members

		/// <summary>
		/// Gets the Node pk value
		/// </summary>
		public int GetPk()
		{
			return Pk;
		}

		/// <summary>
		/// pDB is not used. The URL comes from the loaded NodeType.
		/// </summary>
		public string GetPPageURL(WELNETEC4Main pDB)
		{
			return NodeType.PPageURL;
		}

		public IEnumerable<IParamDescObject> GetParamDescs(WELNETEC4Main pDB)
		{
			// Selects the non-deleted parameter descriptions of this node's type and converts them
			// to the interface type.
			return pDB.NodeTypeParamDescs.Where(desc => desc.NodeType_fk == NodeType_fk && !desc.IsDeleted).ConvertList<NodeTypeParamDesc, IParamDescObject>();
		}

		public PPageData<T> GetPropertyPageData<T>(WELNETEC4Main pDB) where T : struct
		{
			return PPageData<T>.Create(pDB, this);
		}

		/// <summary>
		/// Lazily yields the node's own parameter values followed by its type's defaults, leaving
		/// out any default whose DescID already has a node value. ToList runs both queries before
		/// the first yield. Example: the node has DescID 3 = "10", and the type has defaults 3 =
		/// "0" and 5 = "1". The result is (3, "10", not default) and (5, "1", default).
		/// </summary>
		IEnumerable<ParamData> IPPageObject.GetParams(WELNETEC4Main pDB)
		{
			HashSet<int> NotYeilded = new HashSet<int>();

			foreach (ParamData param in
				pDB.NodeParams.Where(p => p.Node_fk == this.Pk && !p.IsDeleted)
				.Select(p => new ParamData { DescID = p.NodeTypeParamDesc.DescID, Value = p.Value, IsDefault = false }).Concat(
				pDB.NodeTypeParamDescs.Where(d => d.NodeType_fk == this.NodeType_fk && !d.IsDeleted)
				.Select(d => new ParamData { DescID = d.DescID, Value = d.DefaultValue, IsDefault = true })).ToList())
			{
				// Node values come first in the concatenation, so their DescIDs are recorded
				// before any default with the same id is reached.
				if (!param.IsDefault)
				{
					NotYeilded.Add(param.DescID);
					yield return param;
				}
				else
				{
					if (NotYeilded.Contains(param.DescID))
						continue;

					yield return param;
				}
			}
		}

		/// <summary>
		/// Writes through a stored procedure on the given context. The NodeParams collection on
		/// this entity is not updated here.
		/// </summary>
		public void SetParam(WELNETEC4Main pDB, int iDescID, string strValue)
		{
			pDB.SpSetNodeParam(Pk, iDescID, strValue);
		}

		/// <summary>
		/// Counts only the node's own non-deleted parameter rows. Type defaults alone give false.
		/// </summary>
		public bool HasPPageData(WELNETEC4Main pDB)
		{
			return pDB.NodeParams.Any(p => p.Node_fk == Pk && !p.IsDeleted);
		}

		public PPageReportLink ReportLink
		{
			get
			{
				return new PPageReportLink(this);
			}
		}

		/// <summary>
		/// Switches the node to another type of the same device type. It throws before changing
		/// anything if any non-deleted event of the old type is missing from the new type, or, when
		/// bCompareMethods is set, if any method is missing. Each existing parameter is then
		/// remapped through ParamConvertFunc, and a null result deletes the parameter. With bSubmit
		/// false, the changes stay pending until the caller submits MainDB.
		/// </summary>
		public void ChangeNodeType(NodeType pNewNodeType, Func<NodeParam, NodeTypeParamDesc> ParamConvertFunc, bool bSubmit, bool bCompareMethods = true)
		{
			var pOldNodeType = NodeType;

			if (pOldNodeType == pNewNodeType)
				return;

			if (pNewNodeType.DeviceType_fk != pOldNodeType.DeviceType_fk)
				throw new ArgumentException("Wrong devicetype");

			// Both queries are deferred and run only when Any() is called below.
			var UnsupportedEvents = MainDB.NodeTypeEvents.Where(
				nte1 => nte1.NodeType == pOldNodeType && !nte1.IsDeleted &&
					!MainDB.NodeTypeEvents.Where(nte2 => nte2.NodeType == pNewNodeType && !nte2.IsDeleted).Select(nte2 => nte2.Event_fk).Contains(nte1.Event_fk));

			var UnsupportedMethods = MainDB.NodeTypeMethods.Where(
				ntm1 => ntm1.NodeType == pOldNodeType && !ntm1.IsDeleted &&
				   !MainDB.NodeTypeMethods.Where(ntm2 => ntm2.NodeType == pNewNodeType && !ntm2.IsDeleted).Select(ntm2 => ntm2.Method_fk).Contains(ntm1.Method_fk));

			if (UnsupportedEvents.Any())
			{
				throw new ArgumentException("New nodetype does not support all events of old nodetype");
			}
			if (bCompareMethods && UnsupportedMethods.Any())
			{
				throw new ArgumentException("New nodetype does not support all methods of old nodetype");
			}

			// The parameters are listed before NodeType is reassigned, so the snapshot is the old
			// type's set.
			var pOldNodeParams = NodeParams.NotDeleted().ToList();

			NodeType = pNewNodeType;

			foreach (var pNodeParam in pOldNodeParams)
			{
				var pNewNodeTypeParamDesc = ParamConvertFunc(pNodeParam);

				if (pNewNodeTypeParamDesc != null)
				{
					pNodeParam.NodeTypeParamDesc = pNewNodeTypeParamDesc;
				}
				else
				{
					MainDB.NodeParams.DeleteOnSubmit(pNodeParam);
				}
			}

			if (bSubmit)
				MainDB.SubmitChanges();
		}

		/// <summary>
		/// Maps each parameter to the new type's non-deleted description with the same DescID.
		/// First throws if the new type has no such DescID. By that point NodeType has already been
		/// assigned.
		/// </summary>
		public void ChangeNodeType(NodeType pNewNodeType, bool bSubmit = true, bool bCompareMethods = true)
		{
			ChangeNodeType(pNewNodeType, p => MainDB.NodeTypeParamDescs.NotDeleted().First(d => d.NodeType == pNewNodeType && d.DescID == p.NodeTypeParamDesc.DescID), bSubmit, bCompareMethods);
		}

		#endregion

		public GraphicMapLink MainGraphicMapLink
		{
			get
			{
				return new GraphicMapLink(this, GraphicMapLinkType.Main);
			}
		}

		public GraphicMapLink OverviewGraphicMapLink
		{
			get
			{
				return new GraphicMapLink(this, GraphicMapLinkType.Overview);
			}
		}

		/// <summary>
		/// Caches the template root folder once it is found. While it is missing, every read
		/// searches again.
		/// </summary>
		private Node m_TemplateRootNodeTree;

		/// <summary>
		/// Uses IsParentTo, so the template root folder itself is not reported as a template node,
		/// only the nodes below it.
		/// </summary>
		public bool IsTemplateNode
		{
			get
			{
				if (m_TemplateRootNodeTree == null)
				{
					var RootNode = MainDB.Nodes.GetReservedRoot();

					m_TemplateRootNodeTree = MainDB.Nodes.FindNodesByTypes(RootNode, false, MainDB.NodeTypes.GetNodeTypeByID(WELNETEC.Devices.Reserved.ReservedNodeType.GraphicTemplateRootFolder)).FirstOrDefault();
					if (m_TemplateRootNodeTree == null)
					{
						return false;
					}
				}
				return m_TemplateRootNodeTree.IsParentTo(this);
			}
		}

		#region Entity Data

		/// <summary>
		/// Backing fields for the mapped columns. Each nullable or plain *_fk field is paired with
		/// a *Ref field below that holds the loaded related entity.
		/// </summary>
		private long _createVersion;
		private string _description = string.Empty;
		private string _designerGroup = string.Empty;
		private int _device_fk;
		private bool _enabled;
		private int? _folder_fk;
		private string _fullName;
		private int? _graphicView_fk;
		private bool _init;
		private string _instruction;
		private bool _isDeleted;
		private string _label = string.Empty;
		private MethodCallCauseMode _methodCallCauseMode;
		private string _name = string.Empty;
		private NodeFlags _nodeFlags;
		private int _nodeType_fk;
		private int? _parent_fk;
		private int _pk;
		private int? _segmentationProfile_fk;
		private string _treePath;
		private long _version;

		private Device _deviceRef;
		private Folder _folderRef;
		private GraphicView _graphicViewRef;
		private NodeType _nodeTypeRef;
		private Node _parentRef;
		private SegmentationProfile _segmentationProfileRef;

		/// <summary>
		/// The setter goes through Pk's private setter, so the base class's id assignment raises
		/// the same change notification as Pk.
		/// </summary>
		protected override int EntityId
		{
			get
			{
				return _pk;
			}
			set
			{
				Pk = value;
			}
		}

		/// <summary>
		/// For each column, takes the fresh value only when NeoCompare.Compare holds between the
		/// current and original values. With bAutoSyncOnly, only CreateVersion, FullName, Pk,
		/// TreePath and Version are considered, and these are the columns whose setters are
		/// private.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			Node pOriginal = (Node)originalEntity;
			Node pFresh = (Node)freshEntity;

			if (NeoCompare.Compare(CreateVersion, pOriginal.CreateVersion))
				CreateVersion = pFresh.CreateVersion;
			if (!bAutoSyncOnly && NeoCompare.Compare(Description, pOriginal.Description))
				Description = pFresh.Description;
			if (!bAutoSyncOnly && NeoCompare.Compare(DesignerGroup, pOriginal.DesignerGroup))
				DesignerGroup = pFresh.DesignerGroup;
			if (!bAutoSyncOnly && NeoCompare.Compare(Device_fk, pOriginal.Device_fk))
				Device_fk = pFresh.Device_fk;
			if (!bAutoSyncOnly && NeoCompare.Compare(Enabled, pOriginal.Enabled))
				Enabled = pFresh.Enabled;
			if (!bAutoSyncOnly && NeoCompare.Compare(Folder_fk, pOriginal.Folder_fk))
				Folder_fk = pFresh.Folder_fk;
			if (NeoCompare.Compare(FullName, pOriginal.FullName))
				FullName = pFresh.FullName;
			if (!bAutoSyncOnly && NeoCompare.Compare(GraphicView_fk, pOriginal.GraphicView_fk))
				GraphicView_fk = pFresh.GraphicView_fk;
			if (!bAutoSyncOnly && NeoCompare.Compare(Init, pOriginal.Init))
				Init = pFresh.Init;
			if (!bAutoSyncOnly && NeoCompare.Compare(Instruction, pOriginal.Instruction))
				Instruction = pFresh.Instruction;
			if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, pOriginal.IsDeleted))
				IsDeleted = pFresh.IsDeleted;
			if (!bAutoSyncOnly && NeoCompare.Compare(Label, pOriginal.Label))
				Label = pFresh.Label;
			if (!bAutoSyncOnly && NeoCompare.Compare(MethodCallCauseMode, pOriginal.MethodCallCauseMode))
				MethodCallCauseMode = pFresh.MethodCallCauseMode;
			if (!bAutoSyncOnly && NeoCompare.Compare(Name, pOriginal.Name))
				Name = pFresh.Name;
			if (!bAutoSyncOnly && NeoCompare.Compare(NodeFlags, pOriginal.NodeFlags))
				NodeFlags = pFresh.NodeFlags;
			if (!bAutoSyncOnly && NeoCompare.Compare(NodeType_fk, pOriginal.NodeType_fk))
				NodeType_fk = pFresh.NodeType_fk;
			if (!bAutoSyncOnly && NeoCompare.Compare(Parent_fk, pOriginal.Parent_fk))
				Parent_fk = pFresh.Parent_fk;
			if (NeoCompare.Compare(Pk, pOriginal.Pk))
				Pk = pFresh.Pk;
			if (!bAutoSyncOnly && NeoCompare.Compare(SegmentationProfile_fk, pOriginal.SegmentationProfile_fk))
				SegmentationProfile_fk = pFresh.SegmentationProfile_fk;
			if (NeoCompare.Compare(TreePath, pOriginal.TreePath))
				TreePath = pFresh.TreePath;
			if (NeoCompare.Compare(Version, pOriginal.Version))
				Version = pFresh.Version;
		}

		/// <summary>
		/// Setters route through SetProperty with the column name, so property-change notification
		/// stays tied to the name string. Keep the two in step when renaming.
		/// </summary>
		[DataMember]
		public long CreateVersion
		{
			get { return _createVersion; }
			private set { SetProperty(ref _createVersion, value, "CreateVersion"); }
		}

		[DataMember]
		public string Description
		{
			get { return _description; }
			set { SetProperty(ref _description, value, "Description"); }
		}

		[DataMember]
		public string DesignerGroup
		{
			get { return _designerGroup; }
			set { SetProperty(ref _designerGroup, value, "DesignerGroup"); }
		}

		/// <summary>
		/// The key and the cached _deviceRef are read and written as a pair through the base
		/// helpers. Set either Device_fk or Device, and the other follows.
		/// </summary>
		[DataMember]
		public int Device_fk
		{
			get { return GetForeignKey<Device>(ref _device_fk, _deviceRef); }
			set { SetForeignKey<Device>(ref _device_fk, value, ref _deviceRef, "Device_fk"); }
		}

		[DataMember]
		public bool Enabled
		{
			get { return _enabled; }
			set { SetProperty(ref _enabled, value, "Enabled"); }
		}

		[DataMember]
		public int? Folder_fk
		{
			get { return GetForeignKey<Folder>(ref _folder_fk, _folderRef); }
			set { SetForeignKey<Folder>(ref _folder_fk, value, ref _folderRef, "Folder_fk"); }
		}

		[DataMember]
		public string FullName
		{
			get { return _fullName; }
			private set { SetProperty(ref _fullName, value, "FullName"); }
		}

		[DataMember]
		public int? GraphicView_fk
		{
			get { return GetForeignKey<GraphicView>(ref _graphicView_fk, _graphicViewRef); }
			set { SetForeignKey<GraphicView>(ref _graphicView_fk, value, ref _graphicViewRef, "GraphicView_fk"); }
		}

		[DataMember]
		public bool Init
		{
			get { return _init; }
			set { SetProperty(ref _init, value, "Init"); }
		}

		[DataMember]
		public string Instruction
		{
			get { return _instruction; }
			set { SetProperty(ref _instruction, value, "Instruction"); }
		}

		[DataMember]
		public bool IsDeleted
		{
			// The setter is private, so deletion state changes only through Refresh in this class
			// and cannot be assigned from outside.
			get { return _isDeleted; }
			private set { SetProperty(ref _isDeleted, value, "IsDeleted"); }
		}

		[DataMember]
		public string Label
		{
			get { return _label; }
			set { SetProperty(ref _label, value, "Label"); }
		}

		[DataMember]
		public MethodCallCauseMode MethodCallCauseMode
		{
			get { return _methodCallCauseMode; }
			set { SetProperty(ref _methodCallCauseMode, value, "MethodCallCauseMode"); }
		}

		[DataMember]
		public string Name
		{
			get { return _name; }
			set { SetProperty(ref _name, value, "Name"); }
		}

		[DataMember]
		public NodeFlags NodeFlags
		{
			get { return _nodeFlags; }
			set { SetProperty(ref _nodeFlags, value, "NodeFlags"); }
		}

		[DataMember]
		public int NodeType_fk
		{
			get { return GetForeignKey<NodeType>(ref _nodeType_fk, _nodeTypeRef); }
			set { SetForeignKey<NodeType>(ref _nodeType_fk, value, ref _nodeTypeRef, "NodeType_fk"); }
		}

		[DataMember]
		public int? Parent_fk
		{
			get { return GetForeignKey<Node>(ref _parent_fk, _parentRef); }
			set { SetForeignKey<Node>(ref _parent_fk, value, ref _parentRef, "Parent_fk"); }
		}

		[DataMember]
		public int Pk
		{
			get { return _pk; }
			private set { SetProperty(ref _pk, value, "Pk"); }
		}

		[DataMember]
		public int? SegmentationProfile_fk
		{
			get { return GetForeignKey<SegmentationProfile>(ref _segmentationProfile_fk, _segmentationProfileRef); }
			set { SetForeignKey<SegmentationProfile>(ref _segmentationProfile_fk, value, ref _segmentationProfileRef, "SegmentationProfile_fk"); }
		}

		/// <summary>
		/// Refresh is the only writer in this class. Nodes built with Create have a null TreePath
		/// until one is loaded, and the path helpers above then return their empty results.
		/// </summary>
		[DataMember]
		public string TreePath
		{
			get { return _treePath; }
			private set { SetProperty(ref _treePath, value, "TreePath"); }
		}

		[DataMember]
		public long Version
		{
			get { return _version; }
			private set { SetProperty(ref _version, value, "Version"); }
		}

		#endregion

		#region Associations

		/// <summary>
		/// Each collection selects child rows by the child's foreign key to this node and is
		/// excluded from serialization. Types such as AccessGroupMember, AutoAction and MethodCall
		/// appear more than once, once for each foreign-key column.
		/// </summary>
		[IgnoreDataMember]
		public NeoEntityCollection<AccessGroupMember> DoorEnvAccessGroupMembers
		{
			get { return GetCollection<AccessGroupMember>(o => o.DoorEnv_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<AccessGroupMember> TimeTableInAccessGroupMembers
		{
			get { return GetCollection<AccessGroupMember>(o => o.TimeTableIn_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<AccessGroupMember> TimeTableOutAccessGroupMembers
		{
			get { return GetCollection<AccessGroupMember>(o => o.TimeTableOut_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<AccessGroupUserDate> OwnerNodeAccessGroupUserDates
		{
			get { return GetCollection<AccessGroupUserDate>(o => o.OwnerNode_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<AlarmAction> AlarmActions
		{
			get { return GetCollection<AlarmAction>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<AlarmQueue> AlarmQueues
		{
			get { return GetCollection<AlarmQueue>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<AreaOfResponsibility> AreaOfResponsibilities
		{
			get { return GetCollection<AreaOfResponsibility>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<AreaOfResponsibilityMember> AreaOfResponsibilityMembers
		{
			get { return GetCollection<AreaOfResponsibilityMember>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<AutoAction> AutoActions
		{
			get { return GetCollection<AutoAction>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<AutoAction> TriggerNodeAutoActions
		{
			get { return GetCollection<AutoAction>(o => o.TriggerNode_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<DatabaseServer> DatabaseServers
		{
			get { return GetCollection<DatabaseServer>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<DeviceServer> DeviceServers
		{
			get { return GetCollection<DeviceServer>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<GraphicObject> GraphicObjects
		{
			get { return GetCollection<GraphicObject>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<GraphicObjectAction> GraphicObjectActions
		{
			get { return GetCollection<GraphicObjectAction>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<HostMachine> HostMachines
		{
			get { return GetCollection<HostMachine>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<MethodCall> MethodCalls
		{
			get { return GetCollection<MethodCall>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<MethodCall> SourceNodeMethodCalls
		{
			get { return GetCollection<MethodCall>(o => o.SourceNode_fk); }
		}

		/// <summary>
		/// Reference properties carry no DataMember, so only their *_fk keys are serialized and the
		/// related entities are not.
		/// </summary>
		public Device Device
		{
			get { return GetReference<Device>(ref _deviceRef, _device_fk); }
			set { SetReference<Device>(ref _deviceRef, value, ref _device_fk, "Device"); }
		}

		public Folder Folder
		{
			get { return GetReference<Folder>(ref _folderRef, _folder_fk); }
			set { SetReference<Folder>(ref _folderRef, value, ref _folder_fk, "Folder"); }
		}

		public GraphicView GraphicView
		{
			get { return GetReference<GraphicView>(ref _graphicViewRef, _graphicView_fk); }
			set { SetReference<GraphicView>(ref _graphicViewRef, value, ref _graphicView_fk, "GraphicView"); }
		}

		public NodeType NodeType
		{
			get { return GetReference<NodeType>(ref _nodeTypeRef, _nodeType_fk); }
			set { SetReference<NodeType>(ref _nodeTypeRef, value, ref _nodeType_fk, "NodeType"); }
		}

		/// <summary>
		/// Parent and ChildNodes are two views of the same Parent_fk column. The ancestry walks and
		/// DeviceName follow this reference.
		/// </summary>
		public Node Parent
		{
			get { return GetReference<Node>(ref _parentRef, _parent_fk); }
			set { SetReference<Node>(ref _parentRef, value, ref _parent_fk, "Parent"); }
		}

		/// <summary>
		/// The inverse of Parent. It includes deleted children, whereas GetChildCount filters them
		/// out.
		/// </summary>
		[IgnoreDataMember]
		public NeoEntityCollection<Node> ChildNodes
		{
			get { return GetCollection<Node>(o => o.Parent_fk); }
		}

		public SegmentationProfile SegmentationProfile
		{
			get { return GetReference<SegmentationProfile>(ref _segmentationProfileRef, _segmentationProfile_fk); }
			set { SetReference<SegmentationProfile>(ref _segmentationProfileRef, value, ref _segmentationProfile_fk, "SegmentationProfile"); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<NodeDefaultObject> NodeDefaultObjects
		{
			get { return GetCollection<NodeDefaultObject>(o => o.Node_fk); }
		}

		/// <summary>
		/// ChangeNodeType reads this collection with NotDeleted() and remaps or deletes its rows.
		/// GetParams and HasPPageData query the same rows through the context instead.
		/// </summary>
		[IgnoreDataMember]
		public NeoEntityCollection<NodeParam> NodeParams
		{
			get { return GetCollection<NodeParam>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<NodePropertyData> NodePropertyDatas
		{
			get { return GetCollection<NodePropertyData>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<NodeReference> OwnerNodeNodeReferences
		{
			get { return GetCollection<NodeReference>(o => o.OwnerNode_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<NodeRelation> OwnerNodeNodeRelations
		{
			get { return GetCollection<NodeRelation>(o => o.OwnerNode_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<NodeRelation> TargetNodeNodeRelations
		{
			get { return GetCollection<NodeRelation>(o => o.TargetNode_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<NodeTag> NodeTags
		{
			get { return GetCollection<NodeTag>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<NoteSubject> NoteSubjects
		{
			get { return GetCollection<NoteSubject>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<OperatorGroup> OperatorGroups
		{
			get { return GetCollection<OperatorGroup>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<OperatorGroupGraphic> OperatorGroupGraphics
		{
			get { return GetCollection<OperatorGroupGraphic>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<PresenceZone> PresenceZones
		{
			get { return GetCollection<PresenceZone>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<PresenceZoneMember> DoorEnvPresenceZoneMembers
		{
			get { return GetCollection<PresenceZoneMember>(o => o.DoorEnv_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<Subscriber> Subscribers
		{
			get { return GetCollection<Subscriber>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<Term> Terms
		{
			get { return GetCollection<Term>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<Term_State> Term_States
		{
			get { return GetCollection<Term_State>(o => o.Node_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<TermExpression> OwnerNodeTermExpressions
		{
			get { return GetCollection<TermExpression>(o => o.OwnerNode_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<TimeTableSegment> TimeTableSegments
		{
			get { return GetCollection<TimeTableSegment>(o => o.Node_fk); }
		}

		#endregion
	}
}
