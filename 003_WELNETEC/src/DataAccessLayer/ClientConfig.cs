/*
 * Stores an XML string under a Guid, optionally linked to an Operator, an OperatorGroup and an
 * OperatorGroupMember. Each of the three links keeps a nullable key field beside a cached
 * reference field, and the key and object properties both hand that pair to base-class helpers.
 * Refresh merges a freshly loaded copy into this instance property by property, guided by an
 * original snapshot. Pk, CreateVersion, Version and IsDeleted have private setters, so outside
 * code cannot assign them.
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
    public class ClientConfig : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, global::Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, global::Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, global::Solrovia.Unison.Abstractions.Interfaces.IClientConfig
    {

        #region Privates

        /// <summary>
        /// A Guid field, so a new instance holds Guid.Empty until ConfigID is assigned; nothing in
        /// this class makes the value unique.
        /// </summary>
        private global::System.Guid _configID;
        private global::System.Int64 _createVersion;
        private global::System.Boolean _isDeleted;
        /// <summary>
        /// All three keys are nullable and independent: this class neither requires any of them to
        /// be set nor stops several from being set at once.
        /// </summary>
        private int? _operator_fk;
        private int? _operatorGroup_fk;
        private int? _operatorGroupMember_fk;
        private int _pk;
        private global::System.Int64 _version;
        /// <summary>
        /// Starts as an empty string, not null; no XML parsing or validation happens in this class.
        /// </summary>
        private string _xmlData = string.Empty;
        private global::WELNETEC.DataAccessLayer.Operator _operatorRef;
        private global::WELNETEC.DataAccessLayer.OperatorGroup _operatorGroupRef;
        private global::WELNETEC.DataAccessLayer.OperatorGroupMember _operatorGroupMemberRef;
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
        /// Both arguments are cast to ClientConfig, so another entity type throws
        /// InvalidCastException, and a null originalEntity throws on its first read. Each of the
        /// nine properties takes fresh's value only when NeoCompare.Compare returns true for its
        /// current and original values. With bAutoSyncOnly true, the six guarded ones are skipped:
        /// ConfigID, IsDeleted, the three keys and XmlData. That leaves only CreateVersion, Pk and
        /// Version to change.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            ClientConfig orig = (ClientConfig)originalEntity;
            ClientConfig fresh = (ClientConfig)freshEntity;

            if (bAutoSyncOnly == false && NeoCompare.Compare(this.ConfigID, orig.ConfigID))
                this.ConfigID = fresh.ConfigID;
            if (NeoCompare.Compare(this.CreateVersion, orig.CreateVersion))
                this.CreateVersion = fresh.CreateVersion;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.IsDeleted, orig.IsDeleted))
                this.IsDeleted = fresh.IsDeleted;
            // The key checks read and write through the _fk properties, so GetForeignKey and
            // SetForeignKey see each cached reference alongside its key.
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.Operator_fk, orig.Operator_fk))
                this.Operator_fk = fresh.Operator_fk;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.OperatorGroup_fk, orig.OperatorGroup_fk))
                this.OperatorGroup_fk = fresh.OperatorGroup_fk;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.OperatorGroupMember_fk, orig.OperatorGroupMember_fk))
                this.OperatorGroupMember_fk = fresh.OperatorGroupMember_fk;
            if (NeoCompare.Compare(this.Pk, orig.Pk))
                this.Pk = fresh.Pk;
            if (NeoCompare.Compare(this.Version, orig.Version))
                this.Version = fresh.Version;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.XmlData, orig.XmlData))
                this.XmlData = fresh.XmlData;

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Public setter, so ConfigID can be reassigned after creation; Refresh copies fresh's
        /// value only when bAutoSyncOnly is false.
        /// </summary>
        [DataMember()]
        public global::System.Guid ConfigID
        {
            get
            {
                return _configID;
            }
            set
            {
                SetProperty(ref _configID, value);
            }
        }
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
        /// <summary>
        /// int?, so null is an allowed key. The getter also passes _operatorRef, so the returned
        /// key can depend on the cached Operator.
        /// </summary>
        [DataMember()]
        public int? Operator_fk
        {
            get
            {
                return GetForeignKey<global::WELNETEC.DataAccessLayer.Operator>(ref _operator_fk, _operatorRef);
            }
            set
            {
                SetForeignKey<global::WELNETEC.DataAccessLayer.Operator>(ref _operator_fk, value, ref _operatorRef);
            }
        }
        [DataMember()]
        public int? OperatorGroup_fk
        {
            get
            {
                return GetForeignKey<global::WELNETEC.DataAccessLayer.OperatorGroup>(ref _operatorGroup_fk, _operatorGroupRef);
            }
            set
            {
                SetForeignKey<global::WELNETEC.DataAccessLayer.OperatorGroup>(ref _operatorGroup_fk, value, ref _operatorGroupRef);
            }
        }
        [DataMember()]
        public int? OperatorGroupMember_fk
        {
            get
            {
                return GetForeignKey<global::WELNETEC.DataAccessLayer.OperatorGroupMember>(ref _operatorGroupMember_fk, _operatorGroupMemberRef);
            }
            set
            {
                SetForeignKey<global::WELNETEC.DataAccessLayer.OperatorGroupMember>(ref _operatorGroupMember_fk, value, ref _operatorGroupMemberRef);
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
        [DataMember()]
        public string XmlData
        {
            get
            {
                return _xmlData;
            }
            set
            {
                SetProperty(ref _xmlData, value);
            }
        }


        /// <summary>
        /// It is not marked [DataMember], so under [DataContract] the Operator object is left out
        /// of serialization and only Operator_fk is carried. Its setter hands ref _operator_fk to
        /// SetReference, so assigning an object can also change the key.
        /// </summary>
        public global::WELNETEC.DataAccessLayer.Operator Operator
        {
            get
            {
                return GetReference<global::WELNETEC.DataAccessLayer.Operator>(ref _operatorRef, _operator_fk);
            }
            set
            {
                SetReference<global::WELNETEC.DataAccessLayer.Operator>(ref _operatorRef, value, ref _operator_fk);
            }
        }
        public global::WELNETEC.DataAccessLayer.OperatorGroup OperatorGroup
        {
            get
            {
                return GetReference<global::WELNETEC.DataAccessLayer.OperatorGroup>(ref _operatorGroupRef, _operatorGroup_fk);
            }
            set
            {
                SetReference<global::WELNETEC.DataAccessLayer.OperatorGroup>(ref _operatorGroupRef, value, ref _operatorGroup_fk);
            }
        }
        /// <summary>
        /// Same pattern for OperatorGroupMember: only the key is serialized, and the object and key
        /// are handed to the helpers as a pair.
        /// </summary>
        public global::WELNETEC.DataAccessLayer.OperatorGroupMember OperatorGroupMember
        {
            get
            {
                return GetReference<global::WELNETEC.DataAccessLayer.OperatorGroupMember>(ref _operatorGroupMemberRef, _operatorGroupMember_fk);
            }
            set
            {
                SetReference<global::WELNETEC.DataAccessLayer.OperatorGroupMember>(ref _operatorGroupMemberRef, value, ref _operatorGroupMember_fk);
            }
        }
        #endregion

    }
}
