/*
 * Represents a client role row: a named set of UI state stored as XML, with an optional
 * screenshot. It is tied to a client by ClientID and, optionally, to an operator and a
 * segmentation profile. ScreenShotBmp converts between the stored bytes and an Image, and
 * IsPrivate is derived from the operator link. Refresh merges a freshly loaded copy into this
 * instance field by field, and the DataMember properties carry the serialized state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using WELNETEC.Support;
using System.Drawing.Imaging;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class ClientRole : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, ISegmentedObject, INamedObject, NeoLinq.IContextEntity, IDatabaseEntity, IDatastoreEntity, INamedEntity, IClientRole
    {
        private Guid _clientID;
        private long _createVersion;
        private bool _isDeleted;
        private int? _operator_fk;
        private int _pk;
        /// <summary>
        /// Raw bytes behind ScreenShot; ScreenShotBmp is the Image view of the same data.
        /// </summary>
        private byte[] _screenShot;
        private int? _segmentationProfile_fk;
        private long _version;
        private Operator _operatorRef;
        private SegmentationProfile _segmentationProfileRef;
        /// <summary>
        /// Name and XmlData start as empty strings rather than null.
        /// </summary>
        private string _name = string.Empty;
        private string _xmlData = string.Empty;
        
        /// <summary>
        /// Returns the decoded Bitmap from ScreenShot.
        /// </summary>
        public Image ScreenShotBmp
        {
            // A null byte array yields null without calling the deserializer. Every read decodes
            // the stored bytes again rather than caching an Image.
            get { return (ScreenShot != null) ? SerializationTools.DeserializeImage(ScreenShot) : null; }
            // Writing replaces the whole byte array through the ScreenShot property, and so
            // through its SetProperty call.
            set { ScreenShot = SerializationTools.SerializeImage(value, null); }
        }

        /// <summary>
        /// Indicates if this ClientRole is a Private Function
        /// </summary>
        public bool IsPrivate
        {
            // A role is private exactly when it resolves to an operator; reading Operator goes
            // through GetReference with the stored key.
            get { return (Operator != null); }
        }

        protected override int EntityId
        {
            get { return _pk; }
            // Writes go through Pk rather than the field, so they share its setter.
            set { Pk = value; }
        }

        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // This function completes an Auto Refresh on all the entities.
            // It parses both the new recieved Fresh Copy and the and the Original Copy
            // for each field that is mentioned.

            //Create a Local Cast Copy of the entity classes
            var OriginalE = (ClientRole)originalEntity;
            var FreshE = (ClientRole)freshEntity;

            //Update any of the Fields that need updating
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.ClientID, OriginalE.ClientID))
                this.ClientID = FreshE.ClientID;
            // When bAutoSyncOnly is true, only CreateVersion, Pk and Version are refreshed.
            // ClientID, Name, XmlData, ScreenShot and the foreign keys keep their local values.
            if (NeoLinq.NeoCompare.Compare(this.CreateVersion, OriginalE.CreateVersion))
                this.CreateVersion = FreshE.CreateVersion;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.IsDeleted, OriginalE.IsDeleted))
                this.IsDeleted = FreshE.IsDeleted;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.Name, OriginalE.Name))
                this.Name = FreshE.Name;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.Operator_fk, OriginalE.Operator_fk))
                this.Operator_fk = FreshE.Operator_fk;
            if (NeoLinq.NeoCompare.Compare(this.Pk, OriginalE.Pk))
                this.Pk = FreshE.Pk;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.ScreenShot, OriginalE.ScreenShot))
                this.ScreenShot = FreshE.ScreenShot;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.SegmentationProfile_fk, OriginalE.SegmentationProfile_fk))
                this.SegmentationProfile_fk = FreshE.SegmentationProfile_fk;
            if (NeoLinq.NeoCompare.Compare(this.Version, OriginalE.Version))
                this.Version = FreshE.Version;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.XmlData, OriginalE.XmlData))
                this.XmlData = FreshE.XmlData;
        }

        #region Extended Properties

        [DataMember]
        public Guid ClientID { get { return _clientID; } set { SetProperty(ref _clientID, value, "ClientID"); } }
        [DataMember]
        public long CreateVersion { get { return _createVersion; } private set { SetProperty(ref _createVersion, value, "CreateVersion"); } }
        [DataMember]
        public bool IsDeleted { get { return _isDeleted; } private set { SetProperty(ref _isDeleted, value, "IsDeleted"); } }
        [DataMember]
        public string Name { get { return _name; } set { SetProperty(ref _name, value, "Name"); } }
        /// <summary>
        /// A nullable key: null means the role has no operator, which makes IsPrivate false.
        /// </summary>
        [DataMember]
        public int? Operator_fk { get { return GetForeignKey(ref _operator_fk, _operatorRef); } set { SetForeignKey(ref _operator_fk, value, ref _operatorRef, "Operator_fk"); } }
        /// <summary>
        /// Private setter: only this class changes the key, for example in Refresh, as with
        /// CreateVersion, IsDeleted and Version.
        /// </summary>
        [DataMember]
        public int Pk { get { return _pk; } private set { SetProperty(ref _pk, value, "Pk"); } }
        [DataMember]
        public byte[] ScreenShot { get { return _screenShot; } set { SetProperty(ref _screenShot, value, "ScreenShot"); } }
        [DataMember]
        public int? SegmentationProfile_fk { get { return GetForeignKey(ref _segmentationProfile_fk, _segmentationProfileRef); } set { SetForeignKey(ref _segmentationProfile_fk, value, ref _segmentationProfileRef, "SegmentationProfile_fk"); } }
        [DataMember]
        public long Version { get { return _version; } private set { SetProperty(ref _version, value, "Version"); } }
        /// <summary>
        /// The XML text of the client's UI state, serialized as it stands; nothing here parses or
        /// checks it.
        /// </summary>
        [DataMember]
        public string XmlData { get { return _xmlData; } set { SetProperty(ref _xmlData, value, "XmlData"); } }
        #endregion

        #region Extended Reference References

        /// <summary>
        /// Neither reference carries DataMember, so under the DataContract only Operator_fk and
        /// SegmentationProfile_fk are serialized.
        /// </summary>
        public Operator Operator { get { return GetReference(ref _operatorRef, _operator_fk); } set { SetReference(ref _operatorRef, value, ref _operator_fk, "Operator"); } }
        public SegmentationProfile SegmentationProfile { get { return GetReference(ref _segmentationProfileRef, _segmentationProfile_fk); } set { SetReference(ref _segmentationProfileRef, value, ref _segmentationProfile_fk, "SegmentationProfile"); } }
        #endregion //Extended Reference References
    }
}
