/*
 * Stores one string value linked to an AutoAction and a MethodParamDesc, each reachable either as
 * an integer key or as a loaded object. Each key field is paired with a cached reference field,
 * and the key property and the object property both hand that same pair to base-class helpers.
 * Refresh folds a freshly loaded copy into this instance property by property, using an original
 * snapshot to decide which values to take. Pk, CreateVersion, Version and IsDeleted have private
 * setters, so outside code cannot assign them; here they change only through Refresh and, for Pk,
 * EntityId.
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
    public class AutoActionParam : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, global::Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, global::Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, global::Solrovia.Unison.Abstractions.Interfaces.IAutoActionParam
    {

        #region Privates

        /// <summary>
        /// The AutoAction link lives in this field together with _autoActionRef; every member that
        /// touches the link passes both of them to a base-class helper, never one alone.
        /// </summary>
        private int _autoAction_fk;
        private global::System.Int64 _createVersion;
        private global::System.Boolean _isDeleted;
        private int _methodParamDesc_fk;
        private int _pk;
        private global::System.Int64 _version;
        private string _value = string.Empty;
        private global::WELNETEC.DataAccessLayer.AutoAction _autoActionRef;
        private global::WELNETEC.DataAccessLayer.MethodParamDesc _methodParamDescRef;
        #endregion

        #region IContextObject overridden members

        /// <summary>
        /// The getter reads _pk directly, while the setter goes through Pk, so the write takes the
        /// same SetProperty path as any other Pk change.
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
        /// Both arguments are cast to AutoActionParam, so another entity type throws
        /// InvalidCastException, and a null originalEntity throws on its first read. A property
        /// takes the fresh value only when NeoCompare.Compare returns true for its current and
        /// original values. With bAutoSyncOnly true, only CreateVersion, Pk and Version can change:
        /// a fresh Value of "b" is then never copied, whatever the other two copies hold.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            AutoActionParam orig = (AutoActionParam)originalEntity;
            AutoActionParam fresh = (AutoActionParam)freshEntity;

            // Because of the && short-circuit, Compare is not even called for the guarded columns
            // when bAutoSyncOnly is true.
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.AutoAction_fk, orig.AutoAction_fk))
                this.AutoAction_fk = fresh.AutoAction_fk;
            if (NeoCompare.Compare(this.CreateVersion, orig.CreateVersion))
                this.CreateVersion = fresh.CreateVersion;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.IsDeleted, orig.IsDeleted))
                this.IsDeleted = fresh.IsDeleted;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.MethodParamDesc_fk, orig.MethodParamDesc_fk))
                this.MethodParamDesc_fk = fresh.MethodParamDesc_fk;
            if (NeoCompare.Compare(this.Pk, orig.Pk))
                this.Pk = fresh.Pk;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.Value, orig.Value))
                this.Value = fresh.Value;
            if (NeoCompare.Compare(this.Version, orig.Version))
                this.Version = fresh.Version;

        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Non-nullable, so the field always holds some key, 0 until assigned. The getter also
        /// gives GetForeignKey the cached reference, so what it returns can depend on that
        /// reference and not only on the field.
        /// </summary>
        [DataMember()]
        public int AutoAction_fk
        {
            get
            {
                return GetForeignKey<global::WELNETEC.DataAccessLayer.AutoAction>(ref _autoAction_fk, _autoActionRef);
            }
            set
            {
                SetForeignKey<global::WELNETEC.DataAccessLayer.AutoAction>(ref _autoAction_fk, value, ref _autoActionRef);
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
        /// <summary>
        /// Inside this class only Refresh assigns it, and only when bAutoSyncOnly is false.
        /// </summary>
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
        public int MethodParamDesc_fk
        {
            get
            {
                return GetForeignKey<global::WELNETEC.DataAccessLayer.MethodParamDesc>(ref _methodParamDesc_fk, _methodParamDescRef);
            }
            set
            {
                SetForeignKey<global::WELNETEC.DataAccessLayer.MethodParamDesc>(ref _methodParamDesc_fk, value, ref _methodParamDescRef);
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
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                SetProperty(ref _value, value);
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
        /// It has no [DataMember], so under the class's [DataContract] the loaded object is not
        /// serialized and only AutoAction_fk is carried. The setter passes ref _autoAction_fk, so
        /// SetReference can update the key along with the cached object.
        /// </summary>
        public global::WELNETEC.DataAccessLayer.AutoAction AutoAction
        {
            get
            {
                return GetReference<global::WELNETEC.DataAccessLayer.AutoAction>(ref _autoActionRef, _autoAction_fk);
            }
            set
            {
                SetReference<global::WELNETEC.DataAccessLayer.AutoAction>(ref _autoActionRef, value, ref _autoAction_fk);
            }
        }
        public global::WELNETEC.DataAccessLayer.MethodParamDesc MethodParamDesc
        {
            get
            {
                return GetReference<global::WELNETEC.DataAccessLayer.MethodParamDesc>(ref _methodParamDescRef, _methodParamDesc_fk);
            }
            set
            {
                SetReference<global::WELNETEC.DataAccessLayer.MethodParamDesc>(ref _methodParamDescRef, value, ref _methodParamDesc_fk);
            }
        }
        #endregion

    }
}
