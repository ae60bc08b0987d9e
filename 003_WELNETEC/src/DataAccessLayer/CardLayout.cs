/*
 * Stores a named layout record whose content is a byte array with a type tag, plus two integer
 * indices. It can optionally be linked to a Folder and a SegmentationProfile. Each optional link
 * keeps a nullable key field beside a cached reference field, and the key and object properties
 * both pass that pair to base-class helpers. Refresh merges a freshly loaded copy into this
 * instance using an original snapshot, and Cards lists Card rows through their CardLayout_fk. Pk,
 * CreateVersion, Version and IsDeleted have private setters, so only code inside the class assigns
 * them.
 */
using System;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Linq.Expressions;
using System.ComponentModel;
using Solrovia.Unison.Abstractions.Enums;
using NeoLinq;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    [DataContract()]
    public class CardLayout : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IFolderObject, ISegmentedObject, INamedObject, IContextEntity, global::Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, global::Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, global::Solrovia.Unison.Abstractions.Interfaces.INamedEntity, global::Solrovia.Unison.Abstractions.Interfaces.ICardLayout
    {

        #region Privates

        private global::System.Int64 _createVersion;
        /// <summary>
        /// It has no initializer, so unlike _name it stays null until FileData is assigned.
        /// </summary>
        private byte[] _fileData;
        private global::Solrovia.Unison.Abstractions.Enums.CardLayoutType _fileType;
        /// <summary>
        /// Nullable, so null is a permitted key here; the same holds for _segmentationProfile_fk
        /// below.
        /// </summary>
        private int? _folder_fk;
        private global::System.Boolean _isDeleted;
        private string _name = string.Empty;
        /// <summary>
        /// Plain ints with no range check in this class; a new instance starts with both indices at
        /// 0.
        /// </summary>
        private int _photoIndex;
        private int _pk;
        private int? _segmentationProfile_fk;
        private int _signatureIndex;
        private global::System.Int64 _version;
        private global::WELNETEC.DataAccessLayer.Folder _folderRef;
        private global::WELNETEC.DataAccessLayer.SegmentationProfile _segmentationProfileRef;
        #endregion

        #region IContextObject overridden members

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
        /// Both arguments are cast to CardLayout, so another entity type throws
        /// InvalidCastException. Eleven properties are checked in turn, and each takes the fresh
        /// value only when NeoCompare.Compare returns true for its current and original values.
        /// With bAutoSyncOnly true, the &amp;&amp; short-circuit skips eight of them, leaving only
        /// CreateVersion, Pk and Version to change. A new FileData from fresh, for instance, is not
        /// copied then.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            CardLayout orig = (CardLayout)originalEntity;
            CardLayout fresh = (CardLayout)freshEntity;

            if (NeoCompare.Compare(this.CreateVersion, orig.CreateVersion))
                this.CreateVersion = fresh.CreateVersion;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.FileData, orig.FileData))
                this.FileData = fresh.FileData;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.FileType, orig.FileType))
                this.FileType = fresh.FileType;
            // Reads and writes go through Folder_fk, so SetForeignKey also receives the cached
            // Folder reference along with the new key.
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.Folder_fk, orig.Folder_fk))
                this.Folder_fk = fresh.Folder_fk;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.IsDeleted, orig.IsDeleted))
                this.IsDeleted = fresh.IsDeleted;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.Name, orig.Name))
                this.Name = fresh.Name;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.PhotoIndex, orig.PhotoIndex))
                this.PhotoIndex = fresh.PhotoIndex;
            if (NeoCompare.Compare(this.Pk, orig.Pk))
                this.Pk = fresh.Pk;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.SegmentationProfile_fk, orig.SegmentationProfile_fk))
                this.SegmentationProfile_fk = fresh.SegmentationProfile_fk;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.SignatureIndex, orig.SignatureIndex))
                this.SignatureIndex = fresh.SignatureIndex;
            if (NeoCompare.Compare(this.Version, orig.Version))
                this.Version = fresh.Version;

        }

        #endregion

        #region Public Properties

        [DataMember()]
        public global::System.Int64 CreateVersion
        {
            get
            {
                return _createVersion;
            }
            private set
            {
                SetProperty(ref _createVersion, value);
            }
        }
        [DataMember()]
        public byte[] FileData
        {
            get
            {
                return _fileData;
            }
            set
            {
                SetProperty(ref _fileData, value);
            }
        }
        [DataMember()]
        public global::Solrovia.Unison.Abstractions.Enums.CardLayoutType FileType
        {
            get
            {
                return _fileType;
            }
            set
            {
                SetProperty(ref _fileType, value);
            }
        }
        /// <summary>
        /// int?, so null is an allowed key. The getter also hands _folderRef to GetForeignKey, so
        /// the result can depend on the cached object and not only on the field.
        /// </summary>
        [DataMember()]
        public int? Folder_fk
        {
            get
            {
                return GetForeignKey<global::WELNETEC.DataAccessLayer.Folder>(ref _folder_fk, _folderRef);
            }
            set
            {
                SetForeignKey<global::WELNETEC.DataAccessLayer.Folder>(ref _folder_fk, value, ref _folderRef);
            }
        }
        [DataMember()]
        public global::System.Boolean IsDeleted
        {
            get
            {
                return _isDeleted;
            }
            private set
            {
                SetProperty(ref _isDeleted, value);
            }
        }
        [DataMember()]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetProperty(ref _name, value);
            }
        }
        [DataMember()]
        public int PhotoIndex
        {
            get
            {
                return _photoIndex;
            }
            set
            {
                SetProperty(ref _photoIndex, value);
            }
        }
        [DataMember()]
        public int Pk
        {
            get
            {
                return _pk;
            }
            private set
            {
                SetProperty(ref _pk, value);
            }
        }
        /// <summary>
        /// Same nullable key-plus-reference pattern as Folder_fk, applied to the
        /// SegmentationProfile link.
        /// </summary>
        [DataMember()]
        public int? SegmentationProfile_fk
        {
            get
            {
                return GetForeignKey<global::WELNETEC.DataAccessLayer.SegmentationProfile>(ref _segmentationProfile_fk, _segmentationProfileRef);
            }
            set
            {
                SetForeignKey<global::WELNETEC.DataAccessLayer.SegmentationProfile>(ref _segmentationProfile_fk, value, ref _segmentationProfileRef);
            }
        }
        [DataMember()]
        public int SignatureIndex
        {
            get
            {
                return _signatureIndex;
            }
            set
            {
                SetProperty(ref _signatureIndex, value);
            }
        }
        [DataMember()]
        public global::System.Int64 Version
        {
            get
            {
                return _version;
            }
            private set
            {
                SetProperty(ref _version, value);
            }
        }


        /// <summary>
        /// Get-only and [IgnoreDataMember], so Card rows are not serialized with the layout; the
        /// selector names Card.CardLayout_fk as the key for GetCollection.
        /// </summary>
        [IgnoreDataMember()]
        public NeoEntityCollection<global::WELNETEC.DataAccessLayer.Card> Cards
        {
            get
            {
                return GetCollection<global::WELNETEC.DataAccessLayer.Card>(o => o.CardLayout_fk);
            }
        }
        /// <summary>
        /// It has no [DataMember], so only Folder_fk is serialized under the class's
        /// [DataContract]. The setter passes ref _folder_fk, so assigning an object can also update
        /// the key.
        /// </summary>
        public global::WELNETEC.DataAccessLayer.Folder Folder
        {
            get
            {
                return GetReference<global::WELNETEC.DataAccessLayer.Folder>(ref _folderRef, _folder_fk);
            }
            set
            {
                SetReference<global::WELNETEC.DataAccessLayer.Folder>(ref _folderRef, value, ref _folder_fk);
            }
        }
        /// <summary>
        /// Mirrors Folder for the segmentation profile: the object is not serialized, and the
        /// setter gives SetReference the key field to update.
        /// </summary>
        public global::WELNETEC.DataAccessLayer.SegmentationProfile SegmentationProfile
        {
            get
            {
                return GetReference<global::WELNETEC.DataAccessLayer.SegmentationProfile>(ref _segmentationProfileRef, _segmentationProfile_fk);
            }
            set
            {
                SetReference<global::WELNETEC.DataAccessLayer.SegmentationProfile>(ref _segmentationProfileRef, value, ref _segmentationProfile_fk);
            }
        }
        #endregion

    }
}
