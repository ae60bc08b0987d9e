/*
 * Holds one icon record for a device type: raw image bytes, an icon id and type, a device type
 * link and version counters, each set through the base class's helpers. IconImage decodes the
 * bytes into an Image on first need and reuses that image while Version stays the same. Refresh
 * merges a freshly loaded copy field by field. The collections expose rows elsewhere whose Icon_fk
 * matches this icon's key.
 */
using WELNETEC.Support;
using Solrovia.Unison.Abstractions.Interfaces;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Represents information for an icon for various devices
	/// </summary>
	[DataContract]
	public class Icon : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.IIcon
	{
		/// <summary>
		/// Image of the Icon
		/// </summary>
		public Image IconImage
		{
			get
			{
				// The cache is keyed on Version alone. Assigning new IconData without a Version
				// change keeps returning the previously decoded image until Version moves.
				if (m_iLastVersion != Version)
				{
					m_pIcon = SerializationTools.DeserializeImage(IconData);
					m_iLastVersion = Version;
				}

				return m_pIcon;
			}
		}

		long m_iLastVersion;    // last version of Icon that this Icon object knows about
		Image m_pIcon;          // image of the Icon

		private long _createVersion;
		private int _deviceType_fk;
		private byte[] _iconData;
		private int _iconID;
		private int _iconType;
		private bool _isDeleted;
		private int _pk;
		private long _version;
		/// <summary>
		/// _deviceType_fk and _deviceTypeRef store the device type link as a key and as an object.
		/// DeviceType_fk and DeviceType pass both fields by ref to the base helpers.
		/// </summary>
		private DeviceType _deviceTypeRef;

		protected override int EntityId
		{
			get { return _pk; }
			// Writes through the private Pk setter, so the change goes through SetProperty like
			// any other.
			set { Pk = value; }
		}

		/// <summary>
		/// A field takes the fresh value only when NeoCompare.Compare of its current and original
		/// values returns true. When bAutoSyncOnly is true, only CreateVersion, Pk and Version are
		/// considered.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			Icon original = (Icon)originalEntity;
			Icon fresh = (Icon)freshEntity;

			if (NeoCompare.Compare<long>(CreateVersion, original.CreateVersion))
			{
				CreateVersion = fresh.CreateVersion;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(DeviceType_fk, original.DeviceType_fk))
			{
				DeviceType_fk = fresh.DeviceType_fk;
			}
			// IconData uses the non-generic Compare overload. When it matches, the fresh array
			// reference replaces the local one, and IconImage decodes it once Version has also
			// changed.
			if (!bAutoSyncOnly && NeoCompare.Compare(IconData, original.IconData))
			{
				IconData = fresh.IconData;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(IconID, original.IconID))
			{
				IconID = fresh.IconID;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(IconType, original.IconType))
			{
				IconType = fresh.IconType;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<bool>(IsDeleted, original.IsDeleted))
			{
				IsDeleted = fresh.IsDeleted;
			}
			if (NeoCompare.Compare<int>(Pk, original.Pk))
			{
				Pk = fresh.Pk;
			}
			if (NeoCompare.Compare<long>(Version, original.Version))
			{
				Version = fresh.Version;
			}
		}

		/// <summary>
		/// Only [DataMember] members are serialized. DeviceType travels as DeviceType_fk alone, and
		/// the child collections are marked to be ignored.
		/// </summary>
		[DataMember]
		public long CreateVersion
		{
			get { return _createVersion; }
			private set { base.SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
		}

		[DataMember]
		public int DeviceType_fk
		{
			get { return base.GetForeignKey<DeviceType>(ref _deviceType_fk, _deviceTypeRef); }
			set { base.SetForeignKey<DeviceType>(ref _deviceType_fk, value, ref _deviceTypeRef, "DeviceType_fk"); }
		}

		[DataMember]
		public byte[] IconData
		{
			get { return _iconData; }
			set { base.SetProperty<byte[]>(ref _iconData, value, "IconData"); }
		}

		[DataMember]
		public int IconID
		{
			get { return _iconID; }
			set { base.SetProperty<int>(ref _iconID, value, "IconID"); }
		}

		[DataMember]
		public int IconType
		{
			get { return _iconType; }
			set { base.SetProperty<int>(ref _iconType, value, "IconType"); }
		}

		[DataMember]
		public bool IsDeleted
		{
			get { return _isDeleted; }
			private set { base.SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
		}

		[DataMember]
		public int Pk
		{
			get { return _pk; }
			private set { base.SetProperty<int>(ref _pk, value, "Pk"); }
		}

		[DataMember]
		public long Version
		{
			get { return _version; }
			private set { base.SetProperty<long>(ref _version, value, "Version"); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<Event> Events
		{
			get { return base.GetCollection<Event>(o => o.Icon_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<EventValueDesc> EventValueDescs
		{
			get { return base.GetCollection<EventValueDesc>(o => o.Icon_fk); }
		}

		public DeviceType DeviceType
		{
			get { return base.GetReference<DeviceType>(ref _deviceTypeRef, _deviceType_fk); }
			set { base.SetReference<DeviceType>(ref _deviceTypeRef, value, ref _deviceType_fk, "DeviceType"); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<Method> Methods
		{
			get { return base.GetCollection<Method>(o => o.Icon_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<NodeType> NodeTypes
		{
			get { return base.GetCollection<NodeType>(o => o.Icon_fk); }
		}
	}
}
