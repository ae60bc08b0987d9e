/*
 * Holds a named record with a description and a CauseType value, and exposes a MethodCall
 * collection keyed by Cause_fk. Scalar columns sit in private fields behind SetProperty setters.
 * Refresh merges a freshly loaded copy into this instance, guided by an original snapshot. Pk,
 * CreateVersion, Version and IsDeleted can be assigned only from inside the class.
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
    public class Cause : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, INamedObject, IContextEntity, global::Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, global::Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, global::Solrovia.Unison.Abstractions.Interfaces.INamedEntity, global::Solrovia.Unison.Abstractions.Interfaces.ICause
    {

        #region Privates

        private global::System.Int64 _createVersion;
        /// <summary>
        /// Starts empty like _name, so both read "" rather than null on a new instance.
        /// </summary>
        private string _description = string.Empty;
        private global::System.Boolean _isDeleted;
        private string _name = string.Empty;
        private int _pk;
        /// <summary>
        /// Holds the enum's zero value until Type is set.
        /// </summary>
        private global::Solrovia.Unison.Abstractions.Enums.CauseType _type;
        private global::System.Int64 _version;
        #endregion

        #region IContextObject overridden members

        /// <summary>
        /// The setter routes through Pk, so the key change goes through SetProperty instead of a
        /// raw field write.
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
        /// The cast throws InvalidCastException when either argument is not a Cause. Each property
        /// takes fresh's value only when NeoCompare.Compare returns true for its current and
        /// original values. Setting bAutoSyncOnly to true limits the merge to CreateVersion, Pk and
        /// Version.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            Cause orig = (Cause)originalEntity;
            Cause fresh = (Cause)freshEntity;

            if (NeoCompare.Compare(this.CreateVersion, orig.CreateVersion))
                this.CreateVersion = fresh.CreateVersion;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.Description, orig.Description))
                this.Description = fresh.Description;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.IsDeleted, orig.IsDeleted))
                this.IsDeleted = fresh.IsDeleted;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.Name, orig.Name))
                this.Name = fresh.Name;
            if (NeoCompare.Compare(this.Pk, orig.Pk))
                this.Pk = fresh.Pk;
            // Type is one of the four guarded columns, so a changed Type in fresh is ignored when
            // bAutoSyncOnly is true.
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.Type, orig.Type))
                this.Type = fresh.Type;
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
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                SetProperty(ref _description, value);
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
        /// Public setter, so callers can change Type directly; a later Refresh can still overwrite
        /// it from fresh.
        /// </summary>
        [DataMember()]
        public global::Solrovia.Unison.Abstractions.Enums.CauseType Type
        {
            get
            {
                return _type;
            }
            set
            {
                SetProperty(ref _type, value);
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
        /// Get-only and not serialized; GetCollection receives MethodCall.Cause_fk as its key
        /// selector.
        /// </summary>
        [IgnoreDataMember()]
        public NeoEntityCollection<global::WELNETEC.DataAccessLayer.MethodCall> MethodCalls
        {
            get
            {
                return GetCollection<global::WELNETEC.DataAccessLayer.MethodCall>(o => o.Cause_fk);
            }
        }
        #endregion

    }
}
