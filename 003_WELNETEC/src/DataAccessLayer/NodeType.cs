/*
 * Describes the kinds of node that can be built, per device type, with a category, bit flags and
 * display data. Each type links to a device type, an icon and a default symbol, plus collections
 * of child rows keyed back to it. NodeTypeTableExtensions adds lookups on the NodeType table: root
 * and access point types are filtered by flag and soft-delete and run as queries. Those two lists
 * are also kept in the table's element collection cache under per-process keys. Lookups by node
 * type ID go to the context's cached node types, with reserved types resolved against the reserved
 * device type first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Microsoft.Extensions.Logging;

using WELNETEC.Devices.Reserved;
using WELNETEC.Support;

using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions;
using Solrovia.Unison.Support;


namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Stores the Node Types that can be used for node construction and creation.
	/// </summary>
	[DataContract]
    public class NodeType : WelnetecEntity, INamedObject, INodeType
	{
        private NodeTypeCategory _category;
        private long _createVersion;
        private int? _defaultSymbol_fk;
        private int _deviceType_fk;
        private int _icon_fk;
        private bool _isDeleted;
        private int _nodeTypeID;
        private int _pk;
        private NodeTypeFlags _typeFlags;
        private long _version;
        private Symbol _defaultSymbolRef;
        private DeviceType _deviceTypeRef;
        private Icon _iconRef;
        /// <summary>
        /// The three strings start empty rather than null, so a new instance returns non-null text
        /// for them until one is set to null.
        /// </summary>
        private string _designerGroup = string.Empty;
        private string _name = string.Empty;
        private string _pPageURL = string.Empty;

        public NodeType()
        {
        }

        #region INodeType Members

		/// <summary>
		/// True when any requested flag is set, not only when all are: with TypeFlags holding just
		/// Root, Support(Root | AccessPointIn) returns true. Passing no flags always yields false,
		/// since x &amp; 0 is 0.
		/// </summary>
		public Boolean Support(NodeTypeFlags eFlags)
		{
			return ((TypeFlags & eFlags) > 0);
		}

		#endregion

        protected override int EntityId
        {
            get { return _pk; }
            set { this.Pk = value; }
        }
        #region Entity Member Refresh
		/// <summary>
		/// A field takes the fresh value only when NeoCompare.Compare of its current and original
		/// values is true. With bAutoSyncOnly set, every field except CreateVersion, Pk and Version
		/// is skipped, so descriptive data, links and flags stay untouched.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			NodeType original=(NodeType)originalEntity;
			NodeType fresh=(NodeType)freshEntity;

            if (!bAutoSyncOnly && NeoCompare.Compare(this.Category, original.Category))
				this.Category = fresh.Category;
            if (NeoCompare.Compare(this.CreateVersion, original.CreateVersion))
				this.CreateVersion = fresh.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.DefaultSymbol_fk, original.DefaultSymbol_fk))
				this.DefaultSymbol_fk = fresh.DefaultSymbol_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.DesignerGroup, original.DesignerGroup))
				this.DesignerGroup = fresh.DesignerGroup;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.DeviceType_fk, original.DeviceType_fk))
				this.DeviceType_fk = fresh.DeviceType_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Icon_fk, original.Icon_fk))
				this.Icon_fk = fresh.Icon_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, original.IsDeleted))
				this.IsDeleted = fresh.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Name, original.Name))
				this.Name = fresh.Name;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.NodeTypeID, original.NodeTypeID))
				this.NodeTypeID = fresh.NodeTypeID;
            if (NeoCompare.Compare(this.Pk, original.Pk))
				this.Pk = fresh.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.PPageURL, original.PPageURL))
				this.PPageURL = fresh.PPageURL;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.TypeFlags, original.TypeFlags))
				this.TypeFlags = fresh.TypeFlags;
            if (NeoCompare.Compare(this.Version, original.Version))
				this.Version = fresh.Version;
		}
		#endregion

        #region Entity Members
        [DataMember]
        public NodeTypeCategory Category
        {
            get { return _category; }
            set { SetProperty<NodeTypeCategory>(ref _category, value, "Category"); }
        }

        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set { SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
        }

        [DataMember]
        public int? DefaultSymbol_fk
        {
            // DefaultSymbol_fk is nullable, so a node type may have no default symbol; the device
            // type and icon links use plain int keys.
            get { return GetForeignKey<Symbol>(ref _defaultSymbol_fk, _defaultSymbolRef); }
            set { SetForeignKey<Symbol>(ref _defaultSymbol_fk, value, ref _defaultSymbolRef, "DefaultSymbol_fk"); }
        }

        [DataMember]
        public string DesignerGroup
        {
            get { return _designerGroup; }
            set { SetProperty<string>(ref _designerGroup, value, "DesignerGroup"); }
        }

        [DataMember]
        public int DeviceType_fk
        {
            get { return GetForeignKey<DeviceType>(ref _deviceType_fk, _deviceTypeRef); }
            set { SetForeignKey<DeviceType>(ref _deviceType_fk, value, ref _deviceTypeRef, "DeviceType_fk"); }
        }

        [DataMember]
        public int Icon_fk
        {
            get { return GetForeignKey<Icon>(ref _icon_fk, _iconRef); }
            set { SetForeignKey<Icon>(ref _icon_fk, value, ref _iconRef, "Icon_fk"); }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
        }

        [DataMember]
        public string Name
        {
            get { return _name; }
            set { SetProperty<string>(ref _name, value, "Name"); }
        }

        [DataMember]
        public int NodeTypeID
        {
            get { return _nodeTypeID; }
            set { SetProperty<int>(ref _nodeTypeID, value, "NodeTypeID"); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty<int>(ref _pk, value, "Pk"); }
        }

        [DataMember]
        public string PPageURL
        {
            get { return _pPageURL; }
            set { SetProperty<string>(ref _pPageURL, value, "PPageURL"); }
        }

        [DataMember]
        public NodeTypeFlags TypeFlags
        {
            get { return _typeFlags; }
            set { SetProperty<NodeTypeFlags>(ref _typeFlags, value, "TypeFlags"); }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty<long>(ref _version, value, "Version"); }
        }

        /// <summary>
        /// Two collections over the same ManualNodeType table: one matches rows whose ChildType_fk
        /// is this type, the other rows whose ParentType_fk is this type.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<ManualNodeType> ChildTypeManualNodeTypes
        {
            get { return GetCollection<ManualNodeType>(o => o.ChildType_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<ManualNodeType> ParentTypeManualNodeTypes
        {
            get { return GetCollection<ManualNodeType>(o => o.ParentType_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<Node> Nodes
        {
            get { return GetCollection<Node>(o => o.NodeType_fk); }
        }

        public Symbol DefaultSymbol
        {
            get { return GetReference<Symbol>(ref _defaultSymbolRef, _defaultSymbol_fk); }
            set { SetReference<Symbol>(ref _defaultSymbolRef, value, ref _defaultSymbol_fk, "DefaultSymbol"); }
        }

        public DeviceType DeviceType
        {
            get { return GetReference<DeviceType>(ref _deviceTypeRef, _deviceType_fk); }
            set { SetReference<DeviceType>(ref _deviceTypeRef, value, ref _deviceType_fk, "DeviceType"); }
        }

        public Icon Icon
        {
            get { return GetReference<Icon>(ref _iconRef, _icon_fk); }
            set { SetReference<Icon>(ref _iconRef, value, ref _icon_fk, "Icon"); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<NodeTypeEvent> NodeTypeEvents
        {
            get { return GetCollection<NodeTypeEvent>(o => o.NodeType_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<NodeTypeMethod> NodeTypeMethods
        {
            get { return GetCollection<NodeTypeMethod>(o => o.NodeType_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<NodeTypeParamDesc> NodeTypeParamDescs
        {
            get { return GetCollection<NodeTypeParamDesc>(o => o.NodeType_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<TermTemplateConfig> TermTemplateConfigs
        {
            get { return GetCollection<TermTemplateConfig>(o => o.NodeType_fk); }
        }
        #endregion

    }

    public static class NodeTypeTableExtensions
	{
        #region Cache Keys

        /// <summary>
        /// Guid.NewGuid runs once at static initialization, so each key is new per process and
        /// keeps the two cached lists apart from each other.
        /// </summary>
        private static readonly Guid RootNodeTypesCacheKey = Guid.NewGuid();

		private static readonly Guid AccessPointsCacheKey = Guid.NewGuid();
		#endregion

		#region Root Nodes
        
		/// <summary>
		/// Returns the cached root type list. The factory runs FindAllRootNodeTypesQuery and
		/// materializes it with ToList, so the cache holds a list rather than a deferred query.
		/// </summary>
		public static IReadOnlyCollection<NodeType> GetRootNodes(this DatastoreTable<NodeType> table)
		{
			return table.GetFromElementCollectionCache(
				cacheKey: RootNodeTypesCacheKey,
				elementFactory: () => FindAllRootNodeTypesQuery(table).ToList());
		}

		public static NodeType FindRootNodeType(this DatastoreTable<NodeType> table, DeviceType deviceType)
		{
			// Matches by comparing DeviceType_fk with deviceType.Pk on the cached list instead of
			// querying. It returns null when no root type has that device type; with several
			// matches, the first in the list wins.
			return table.GetRootNodes().FirstOrDefault(nt => nt.DeviceType_fk == deviceType.Pk);
		}

		/// <summary>
		/// NodeTypeID's are not unique! Do not use this function to retrieve expected results
		/// </summary>
		public static IQueryable<NodeType> FindAllRootNodeTypesQuery(this DatastoreTable<NodeType> table)
		{
			// Root is tested with != 0 and soft-deleted types are excluded; the result is a
			// deferred query, evaluated again each time it is enumerated.
			return table.Where(nt => ((nt.TypeFlags & NodeTypeFlags.Root) != 0) && !nt.IsDeleted);
		}

		public static IQueryable<NodeType> FindRootNodeTypeQuery(this DatastoreTable<NodeType> pTable, DeviceType pDeviceType)
		{
			// Builds on the uncached root query and compares the DeviceType navigation property
			// with the given object, unlike FindRootNodeType, which compares keys on the cached
			// list.
			return pTable.FindAllRootNodeTypesQuery().Where(nt => nt.DeviceType == pDeviceType);
		}

		#endregion
		#region General Node Types
		public static NodeType GetNodeTypeByID(this DatastoreTable<NodeType> pTable, DeviceType pDeviceType, Enum eNodeTypeID)
		{
			// Converts the enum through Tools.GetEnumValue to an int and delegates to the int
			// overload, so every enum-based lookup ends there.
			return GetNodeTypeByID(pTable, pDeviceType, Tools.GetEnumValue(eNodeTypeID));
		}

		public static NodeType GetNodeTypeByID(this DatastoreTable<NodeType> pTable, DeviceType pDeviceType, int iNodeTypeID)
		{
			// Does not query pTable; the lookup is answered by the context's GetCachedNodeType,
			// which takes the device type and ID together because an ID alone is not unique.
			var context = pTable.Context;
			return context.GetCachedNodeType(pDeviceType, iNodeTypeID);
		}

		/// <summary>
		/// NodeTypeID's are not unique! Do not use this function to retrieve expected results
		/// </summary>
		public static IQueryable<NodeType> GetNodeTypesByDeviceType(this DatastoreTable<NodeType> pTable, DeviceType pDeviceType)
		{
			return pTable.Where(nt => nt.DeviceType == pDeviceType);
		}

		/// <summary>
		/// NodeTypeID's are not unique! Do not use this function to retrieve expected results
		/// </summary>
		public static IQueryable<NodeType> GetNodeTypesByCategory(this DatastoreTable<NodeType> pTable, NodeTypeCategory eCategory)
		{
			// Both sides are cast to Int32, so the match is on the underlying integer values of
			// the category.
			return pTable.Where(nt => (Int32)nt.Category == (Int32)eCategory);
		}
		#endregion

		#region Reserved Node Types
		public static NodeType GetNodeTypeByID(this DatastoreTable<NodeType> pTable, ReservedNodeType eNodeTypeID)
		{
			// The reserved device type comes from the context, and the call then resolves to the
			// Enum overload, because a ReservedNodeType has no implicit conversion to int but
			// boxes to Enum. The chain runs from ReservedNodeType to Enum, to int, to
			// GetCachedNodeType.
			var context = pTable.Context;
			var deviceType = context.GetReservedDeviceType();
			return GetNodeTypeByID(pTable, deviceType, eNodeTypeID);
		}
		#endregion

		#region Access Point NodeTypes

		public static IReadOnlyCollection<NodeType> GetAccessPointNodeTypes(this DatastoreTable<NodeType> table)
		{
			// Same caching pattern as GetRootNodes, keyed by AccessPointsCacheKey, holding the
			// materialized result of GetAccessPointNodeTypesQuery.
			return table.GetFromElementCollectionCache(
				cacheKey: AccessPointsCacheKey,
				elementFactory: () => GetAccessPointNodeTypesQuery(table).ToList());
		}

		/// <summary>
		/// NodeTypeID's are not unique! Do not use this function to retrieve expected results
		/// </summary>
		public static IQueryable<NodeType> GetAccessPointNodeTypesQuery(this DatastoreTable<NodeType> table)
		{
			// A type qualifies when it is not deleted and has at least one of AccessPointOut,
			// AccessPointIn or DynamicChildPoint set; e.g. a type with only DynamicChildPoint is
			// included.
			return table.Where(nt => !nt.IsDeleted
				&& (((nt.TypeFlags & NodeTypeFlags.AccessPointOut) > 0) || ((nt.TypeFlags & NodeTypeFlags.AccessPointIn) > 0) || ((nt.TypeFlags & NodeTypeFlags.DynamicChildPoint) > 0)));
		}

		#endregion

	}

}
