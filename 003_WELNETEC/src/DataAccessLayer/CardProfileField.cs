/*
 * Represents one field of a card profile: a byte range given by StartPos and FieldLength, with a
 * field type, an input format and optional byte data, tied to its owning profile through
 * CardProfile_fk. CardProfile reads these values to compute its length, to match profiles and to
 * validate. Refresh merges a freshly loaded copy into this instance field by field.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class CardProfileField : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, NeoLinq.IContextEntity, IDatabaseEntity, IDatastoreEntity, ICardProfileField
    {
        /// <summary>
        /// A plain int rather than int?, so every field carries a profile key, which is 0 until one
        /// is set.
        /// </summary>
        private int _cardProfile_fk;
        private long _createVersion;
        private byte[] _fieldData;
        private int _fieldLength;
        private CardProfileFieldType _fieldType;
        private CardProfileFieldInputFormat _inputFormat;
        private bool _isDeleted;
        private int _pk;
        private int _startPos;
        private long _version;
        private CardProfile _cardProfileRef;

        public CardProfileField() { }

        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// With bAutoSyncOnly true, only CreateVersion, Pk and Version are refreshed, and every
        /// other field keeps its local value.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // This function completes an Auto Refresh on all the entities.
            // It parses both the new recieved Fresh Copy and the and the Original Copy
            // for each field that is mentioned.

            //Create a Local Cast Copy of the entity classes
            var OriginalE = (CardProfileField)originalEntity;
            var FreshE = (CardProfileField)freshEntity;

            //Update any of the Fields that need updating
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.CardProfile_fk, OriginalE.CardProfile_fk))
                this.CardProfile_fk = FreshE.CardProfile_fk;
            if (NeoLinq.NeoCompare.Compare(this.CreateVersion, OriginalE.CreateVersion))
                this.CreateVersion = FreshE.CreateVersion;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.FieldData, OriginalE.FieldData))
                this.FieldData = FreshE.FieldData;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.FieldLength, OriginalE.FieldLength))
                this.FieldLength = FreshE.FieldLength;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.FieldType, OriginalE.FieldType))
                this.FieldType = FreshE.FieldType;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.InputFormat, OriginalE.InputFormat))
                this.InputFormat = FreshE.InputFormat;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.IsDeleted, OriginalE.IsDeleted))
                this.IsDeleted = FreshE.IsDeleted;
            if (NeoLinq.NeoCompare.Compare(this.Pk, OriginalE.Pk))
                this.Pk = FreshE.Pk;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(this.StartPos, OriginalE.StartPos))
                this.StartPos = FreshE.StartPos;
            if (NeoLinq.NeoCompare.Compare(this.Version, OriginalE.Version))
                this.Version = FreshE.Version;
        }

        #region Extended Properties

        /// <summary>
        /// The key is read and written together with the cached _cardProfileRef, the same pair the
        /// CardProfile property uses.
        /// </summary>
        [DataMember]
        public int CardProfile_fk { get { return GetForeignKey(ref _cardProfile_fk, _cardProfileRef); } set { SetForeignKey(ref _cardProfile_fk, value, ref _cardProfileRef, "CardProfile_fk"); } }
        [DataMember]
        public long CreateVersion { get { return _createVersion; } private set { SetProperty(ref _createVersion, value, "CreateVersion"); } }
        /// <summary>
        /// Serialized with the other DataMember values; nothing here checks its length against
        /// FieldLength.
        /// </summary>
        [DataMember]
        public byte[] FieldData { get { return _fieldData; } set { SetProperty(ref _fieldData, value, "FieldData"); } }
        /// <summary>
        /// FieldLength and StartPos together give the field's end offset. CardProfile.Length and
        /// GetProfileLength take the largest StartPos + FieldLength over live fields, so a field at
        /// 10 with length 6 ends at 16.
        /// </summary>
        [DataMember]
        public int FieldLength { get { return _fieldLength; } set { SetProperty(ref _fieldLength, value, "FieldLength"); } }
        [DataMember]
        public CardProfileFieldType FieldType { get { return _fieldType; } set { SetProperty(ref _fieldType, value, "FieldType"); } }
        [DataMember]
        public CardProfileFieldInputFormat InputFormat { get { return _inputFormat; } set { SetProperty(ref _inputFormat, value, "InputFormat"); } }
        /// <summary>
        /// IsDeleted, Pk, CreateVersion and Version have private setters, so outside code can read
        /// them but only this class writes them, for example in Refresh.
        /// </summary>
        [DataMember]
        public bool IsDeleted { get { return _isDeleted; } private set { SetProperty(ref _isDeleted, value, "IsDeleted"); } }
        [DataMember]
        public int Pk { get { return _pk; } private set { SetProperty(ref _pk, value, "Pk"); } }
        [DataMember]
        public int StartPos { get { return _startPos; } set { SetProperty(ref _startPos, value, "StartPos"); } }
        [DataMember]
        public long Version { get { return _version; } private set { SetProperty(ref _version, value, "Version"); } }
        #endregion

        #region Extended Reference References

        /// <summary>
        /// It has no DataMember, so the owning profile is not serialized with the field; only
        /// CardProfile_fk is.
        /// </summary>
        public CardProfile CardProfile { get { return GetReference(ref _cardProfileRef, _cardProfile_fk); } set { SetReference(ref _cardProfileRef, value, ref _cardProfile_fk, "CardProfile"); } }
        #endregion
    }
}
