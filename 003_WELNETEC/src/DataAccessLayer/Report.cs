/*
 * Holds one persisted report record. It carries a name, an enabled switch, an XmlData string, an
 * optional reserved id and view id, optional links to a Folder and a SegmentationProfile, a
 * primary key, two version counters and an IsDeleted flag. Each property is backed by a field, and
 * writes go through SetProperty or the foreign-key helpers, keyed by the property's name. The
 * Folder and SegmentationProfile navigation properties share their key and reference fields with
 * Folder_fk and SegmentationProfile_fk. Both foreign keys are nullable, so a report need not point
 * at either. Refresh copies values from a freshly loaded instance, limited to Pk and the two
 * versions when bAutoSyncOnly is true.
 */
using System;
using System.Data.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
	[DataContract]
	public class Report : WelnetecEntity, IReport, INamedObject, ISegmentedObject, IFolderObject, IDatastoreEntity 
	{
		#region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public Report():base()
        {
        }
        #endregion
		#region Exposed Properties

        [DataMember]
        public long CreateVersion
        {
            get
            {
                return _createVersion;
            }
            private set
            {
                SetProperty(ref _createVersion, value, "CreateVersion");
            }
        }

        /// <summary>
        /// _enabled has no initializer, so a new report starts with Enabled false.
        /// </summary>
        [DataMember]
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                SetProperty(ref _enabled, value, "Enabled");
            }
        }

        /// <summary>
        /// Nullable key: null means no Folder. The getter hands both _folder_fk and the cached
        /// _folderRef to GetForeignKey.
        /// </summary>
        [DataMember]
        public int? Folder_fk
        {
            get
            {
                return GetForeignKey<Folder>(ref _folder_fk, _folderRef);
            }
            set
            {
                SetForeignKey<Folder>(ref _folder_fk, value, ref _folderRef, "Folder_fk");
            }
        }

        [DataMember]
        public bool IsDeleted
        {
            get
            {
                return _isDeleted;
            }
            private set
            {
                SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }

        /// <summary>
        /// Starts as an empty string from its field initializer. The setter does not check for null
        /// before calling SetProperty.
        /// </summary>
        [DataMember]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetProperty(ref _name, value, "Name");
            }
        }

        [DataMember]
        public int Pk
        {
            get
            {
                return _pk;
            }
            private set
            {
                SetProperty(ref _pk, value, "Pk");
            }
        }

        /// <summary>
        /// A plain nullable value with no navigation property; null on a new instance.
        /// </summary>
        [DataMember]
        public int? ReservedID
        {
            get
            {
                return _reservedID;
            }
            set
            {
                SetProperty(ref _reservedID, value, "ReservedID");
            }
        }

        /// <summary>
        /// Nullable, like Folder_fk. SegmentationProfile.Reports builds its collection from this
        /// property.
        /// </summary>
        [DataMember]
        public int? SegmentationProfile_fk
        {
            get
            {
                return GetForeignKey<SegmentationProfile>(ref _segmentationProfile_fk, _segmentationProfileRef);
            }
            set
            {
                SetForeignKey<SegmentationProfile>(ref _segmentationProfile_fk, value, ref _segmentationProfileRef, "SegmentationProfile_fk");
            }
        }

        [DataMember]
        public long Version
        {
            get
            {
                return _version;
            }
            private set
            {
                SetProperty(ref _version, value, "Version");
            }
        }

        /// <summary>
        /// A Guid? that starts as null, unlike SearchQuery.ViewID, which is a non-nullable Guid.
        /// </summary>
        [DataMember]
        public Guid? ViewID
        {
            get
            {
                return _viewID;
            }
            set
            {
                SetProperty(ref _viewID, value, "ViewID");
            }
        }

        /// <summary>
        /// Starts as an empty string from _xmlData's initializer rather than null.
        /// </summary>
        [DataMember]
        public string XmlData
        {
            get
            {
                return _xmlData;
            }
            set
            {
                SetProperty(ref _xmlData, value, "XmlData");
            }
        }

        /// <summary>
        /// Navigation side of Folder_fk, over the same key and reference fields. It has no
        /// DataMember attribute, so a serialized copy carries only the key.
        /// </summary>
        public Folder Folder
        {
            get
            {
                return GetReference<Folder>(ref _folderRef, _folder_fk);
            }
            set
            {
                SetReference<Folder>(ref _folderRef, value, ref _folder_fk, "Folder");
            }
        }

        /// <summary>
        /// Same pattern as Folder, over _segmentationProfileRef and _segmentationProfile_fk.
        /// </summary>
        public SegmentationProfile SegmentationProfile
        {
            get
            {
                return GetReference<SegmentationProfile>(ref _segmentationProfileRef, _segmentationProfile_fk);
            }
            set
            {
                SetReference<SegmentationProfile>(ref _segmentationProfileRef, value, ref _segmentationProfile_fk, "SegmentationProfile");
            }
        }
		#endregion
		#region Protected Properties
        /// <summary>
        /// The getter reads the field directly; the setter goes through Pk so that SetProperty sees
        /// the change.
        /// </summary>
        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }
		#endregion
		#region Private Properties
		#endregion
		#region State Members
        // State members initially hold their default values.

        private long _createVersion;
        private bool _enabled;
        private int? _folder_fk;
        private bool _isDeleted;
        /// <summary>
        /// Both string fields start empty, so Name and XmlData are non-null on a new instance until
        /// a caller assigns null.
        /// </summary>
        private string _name = string.Empty;
        private int _pk;
        private int? _reservedID;
        private int? _segmentationProfile_fk;
        private long _version;
        private Guid? _viewID;
        private string _xmlData = string.Empty;

        /// <summary>
        /// Cached Folder behind the Folder property; null on a new instance.
        /// </summary>
        private Folder _folderRef;

        private SegmentationProfile _segmentationProfileRef;
		#endregion 
		#region Protected Methods
		/// <summary>
		/// Refresh entity when conflict happens
		/// </summary>
		/// <param name="originalEntity">(Cached) Entity from outer context</param>
		/// <param name="freshEntity">Entity in current context (from DB)</param>
        /// <param name="bAutoSyncOnly">If is for auto syncing only (do not refresh other than synchronized properties)</param>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // Direct casts: another entity type throws InvalidCastException, and a null argument
            // fails at the first member read below.
            var originalEnt = (Report)originalEntity;
            var freshEnt = (Report)freshEntity;

            // Synchronized
            if (NeoCompare.Compare(CreateVersion, originalEnt.CreateVersion) == true)
            {
                // A property is replaced from freshEnt only when NeoCompare.Compare of its current
                // value and originalEnt's value yields true. Only CreateVersion, Pk and Version
                // are checked in auto-sync mode. For example, with bAutoSyncOnly true, Name,
                // XmlData and both keys keep their local values.
                CreateVersion = freshEnt.CreateVersion;
            }
            
            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(Enabled, originalEnt.Enabled) == true)
            {
                Enabled = freshEnt.Enabled;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(Folder_fk, originalEnt.Folder_fk) == true)
            {
                // The nullable key is compared and assigned through Folder_fk, so SetForeignKey
                // also receives _folderRef.
                Folder_fk = freshEnt.Folder_fk;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalEnt.IsDeleted) == true)
            {
                IsDeleted = freshEnt.IsDeleted;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(Name, originalEnt.Name) == true)
            {
                Name = freshEnt.Name;
            }

            // Synchronized
            if (NeoCompare.Compare(Pk, originalEnt.Pk) == true)
            {
                Pk = freshEnt.Pk;
            }
            
            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(ReservedID, originalEnt.ReservedID) == true)
            {
                // ReservedID and ViewID are nullable values, and both skip this step when
                // bAutoSyncOnly is true.
                ReservedID = freshEnt.ReservedID;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(SegmentationProfile_fk, originalEnt.SegmentationProfile_fk) == true)
            {
                SegmentationProfile_fk = freshEnt.SegmentationProfile_fk;
            }

            // Synchronized
            if (NeoCompare.Compare(Version, originalEnt.Version) == true)
            {
                // Version is taken from freshEnt in both modes when Compare yields true.
                Version = freshEnt.Version;
            }
            
            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(ViewID, originalEnt.ViewID) == true)
            {
                ViewID = freshEnt.ViewID;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(XmlData, originalEnt.XmlData) == true)
            {
                // XmlData is the last property checked. Like Name, it is refreshed only outside
                // auto-sync mode.
                XmlData = freshEnt.XmlData;
            }
            
        }
		#endregion
	} // End of Report class
}
