/*
 * Represents a term template row as a change-tracked entity with three key-and-object pairs
 * (device type, folder, segmentation profile) and two child collections, Devices and
 * TermTemplateConfigs, defined by the children's TermTemplate_fk. Refresh copies values from a
 * fresh copy whenever NeoCompare.Compare, run against an original snapshot, returns true, and with
 * bAutoSyncOnly set it touches only CreateVersion, Pk and Version. EntityId routes the base
 * class's identity to Pk, whose setter is private.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Linq.Expressions;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using F=Solrovia.Unison.Abstractions.Extensions.FieldExtension;
using C=Solrovia.Unison.Abstractions;
using I=Solrovia.Unison.Abstractions.Interfaces;
namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class TermTemplate : WelnetecEntity, IFolderObject, ISegmentedObject, INamedObject, I.ITermTemplate
    {
        /// <summary> Constructor </summary>
        public TermTemplate()
            : base()
        { }

		/// <summary> A reference to the TermTemplateDetails for which this TermTemplate is a class </summary>
        public IEnumerable<TermTemplateDetail> TermTemplateDetails { private set; get; }
		/// <summary> Refreshes an entity with changes caused by a third party </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			// Both arguments must be TermTemplate instances, or the casts throw
			// InvalidCastException before anything is merged.
			TermTemplate originalObject = (TermTemplate)originalEntity;
			TermTemplate freshObject = (TermTemplate)freshEntity;

			// CreateVersion, Pk and Version are checked without the bAutoSyncOnly guard, so an
			// auto-sync-only refresh still updates these three, while DeviceType_fk, Folder_fk,
			// IsDefault, IsDeleted, Name and SegmentationProfile_fk are left as they are.
			if(NeoCompare.Compare(this.CreateVersion, originalObject.CreateVersion))
				this.CreateVersion = freshObject.CreateVersion;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.DeviceType_fk, originalObject.DeviceType_fk))
				this.DeviceType_fk = freshObject.DeviceType_fk;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.Folder_fk, originalObject.Folder_fk))
				this.Folder_fk = freshObject.Folder_fk;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.IsDefault, originalObject.IsDefault))
				this.IsDefault = freshObject.IsDefault;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.IsDeleted, originalObject.IsDeleted))
				this.IsDeleted = freshObject.IsDeleted;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.Name, originalObject.Name))
				this.Name = freshObject.Name;
			if(NeoCompare.Compare(this.Pk, originalObject.Pk))
				this.Pk = freshObject.Pk;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.SegmentationProfile_fk, originalObject.SegmentationProfile_fk))
				this.SegmentationProfile_fk = freshObject.SegmentationProfile_fk;
			if(NeoCompare.Compare(this.Version, originalObject.Version))
				this.Version = freshObject.Version;

		}

		/// <summary>
		/// Gives the base class read and write access to Pk, which is otherwise settable only from
		/// inside this class, for example by Refresh.
		/// </summary>
		protected override int EntityId
		{
			get { return Pk; }
			set { this.Pk = value; }
		}

        [DataMember]
        public Int64 CreateVersion
        {
            get { return _createVersion; }
			private set { SetProperty(ref _createVersion, value); }
        }

        [DataMember]
        public int DeviceType_fk
        {
            // A plain int, so a template always carries a device type key value, 0 when never set,
            // whereas Folder_fk and SegmentationProfile_fk are nullable and may hold none.
            get { return GetForeignKey(ref _deviceType_fk, _deviceTypeRef); }
            set { SetForeignKey(ref _deviceType_fk, value, ref  _deviceTypeRef); }
        }

        [DataMember]
        public int? Folder_fk
        {
            // The key field and the cached Folder object go to the base class together, with the
            // key by ref on get and the cached object by ref on set, so either side can be brought
            // in line with the other.
            get { return GetForeignKey(ref _folder_fk, _folderRef); }
            set { SetForeignKey(ref _folder_fk, value, ref  _folderRef); }
        }

        [DataMember]
        public bool IsDefault
        {
            get { return _isDefault; }
            set { SetProperty(ref _isDefault, value); }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
			private set { SetProperty(ref _isDeleted, value); }
        }

        [DataMember]
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
			private set { SetProperty(ref _pk, value); }
        }

        [DataMember]
        public int? SegmentationProfile_fk
        {
            get { return GetForeignKey(ref _segmentationProfile_fk, _segmentationProfileRef); }
            set { SetForeignKey(ref _segmentationProfile_fk, value, ref  _segmentationProfileRef); }
        }

        [DataMember]
        public Int64 Version
        {
            get { return _version; }
			private set { SetProperty(ref _version, value); }
        }

        [IgnoreDataMember]
		public NeoEntityCollection<Device> Devices
		{
			// Devices are found from the child side through Device.TermTemplate_fk, and
			// IgnoreDataMember keeps the collection out of serialization, so only the key on each
			// device links it here.
			get { return GetCollection<Device>(o => o.TermTemplate_fk); }
		}

		public DeviceType DeviceType
		{
			get { return GetReference(ref _deviceTypeRef, _deviceType_fk); }
			set { SetReference(ref _deviceTypeRef, value, ref  _deviceType_fk); }
		}

		public Folder Folder
		{
			get { return GetReference(ref _folderRef, _folder_fk); }
			set { SetReference(ref _folderRef, value, ref  _folder_fk); }
		}

		public SegmentationProfile SegmentationProfile
		{
			get { return GetReference(ref _segmentationProfileRef, _segmentationProfile_fk); }
			set { SetReference(ref _segmentationProfileRef, value, ref  _segmentationProfile_fk); }
		}

        [IgnoreDataMember]
		public NeoEntityCollection<TermTemplateConfig> TermTemplateConfigs
		{
			// Same child-side lookup as Devices, selecting TermTemplateConfig rows whose
			// TermTemplate_fk points at this template.
			get { return GetCollection<TermTemplateConfig>(o => o.TermTemplate_fk); }
		}


        #region Backing Store Definition

		private Int64 _createVersion;			// Field name for CreateVersion
		private int _deviceType_fk;			// Field name for DeviceType_fk
		private int? _folder_fk;			// Field name for Folder_fk
		private bool _isDefault;			// Field name for IsDefault
		private bool _isDeleted;			// Field name for IsDeleted
		private string _name = string.Empty;			// Field name for Name
		private int _pk;			// Field name for Pk
		private int? _segmentationProfile_fk;			// Field name for SegmentationProfile_fk
		private Int64 _version;			// Field name for Version
		/// <summary>
		/// Cached related objects that pair with the key fields above; the properties always pass
		/// each key together with its object, so setting one field directly would skip that
		/// pairing.
		/// </summary>
		private DeviceType _deviceTypeRef;			// Class reference for DeviceType
		private Folder _folderRef;			// Class reference for Folder
		private SegmentationProfile _segmentationProfileRef;			// Class reference for SegmentationProfile
		#endregion
    }
}
