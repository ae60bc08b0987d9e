/*
 * Holds a named record with a default flag and exposes Device and SpecialDay collections keyed by
 * their Calendar_fk. Scalar columns sit in private fields behind SetProperty setters. Refresh
 * merges a freshly loaded copy into this instance, using an original snapshot to choose which
 * values to take. The child collections are fetched through GetCollection on each get and are not
 * serialized.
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
    public class Calendar : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, INamedObject, IContextEntity, global::Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, global::Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, global::Solrovia.Unison.Abstractions.Interfaces.INamedEntity, global::Solrovia.Unison.Abstractions.Interfaces.ICalendar
    {

        #region Privates

        private global::System.Int64 _createVersion;
        private global::System.Boolean _isDefault;
        private global::System.Boolean _isDeleted;
        private string _name = string.Empty;
        private int _pk;
        private global::System.Int64 _version;
        #endregion

        #region IContextObject overridden members

        /// <summary>
        /// The setter goes through the private Pk setter rather than writing _pk, so it follows the
        /// same SetProperty path that Refresh uses.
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
        /// Both arguments are cast to Calendar, so a mismatched type throws InvalidCastException.
        /// Each property takes the fresh value only when NeoCompare.Compare returns true for its
        /// current and original values. Setting bAutoSyncOnly to true limits this to CreateVersion,
        /// Pk and Version, so IsDefault, IsDeleted and Name keep their current values.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            Calendar orig = (Calendar)originalEntity;
            Calendar fresh = (Calendar)freshEntity;

            if (NeoCompare.Compare(this.CreateVersion, orig.CreateVersion))
                this.CreateVersion = fresh.CreateVersion;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.IsDefault, orig.IsDefault))
                this.IsDefault = fresh.IsDefault;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.IsDeleted, orig.IsDeleted))
                this.IsDeleted = fresh.IsDeleted;
            if (bAutoSyncOnly == false && NeoCompare.Compare(this.Name, orig.Name))
                this.Name = fresh.Name;
            if (NeoCompare.Compare(this.Pk, orig.Pk))
                this.Pk = fresh.Pk;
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
        /// <summary>
        /// Public setter, unlike IsDeleted. Nothing in this class keeps only one Calendar marked as
        /// default, so two instances can both hold true.
        /// </summary>
        [DataMember()]
        public global::System.Boolean IsDefault
        {
            get
            {
                return _isDefault;
            }
            set
            {
                SetProperty(ref _isDefault, value);
            }
        }
        /// <summary>
        /// Private setter: inside this class only Refresh changes it.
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
        /// Get-only and marked [IgnoreDataMember], so it is skipped when serializing; the lambda
        /// names Device.Calendar_fk as the key GetCollection works from.
        /// </summary>
        [IgnoreDataMember()]
        public NeoEntityCollection<global::WELNETEC.DataAccessLayer.Device> Devices
        {
            get
            {
                return GetCollection<global::WELNETEC.DataAccessLayer.Device>(o => o.Calendar_fk);
            }
        }
        /// <summary>
        /// Same pattern as Devices, selecting SpecialDay.Calendar_fk.
        /// </summary>
        [IgnoreDataMember()]
        public NeoEntityCollection<global::WELNETEC.DataAccessLayer.SpecialDay> SpecialDays
        {
            get
            {
                return GetCollection<global::WELNETEC.DataAccessLayer.SpecialDay>(o => o.Calendar_fk);
            }
        }
        #endregion

    }
}
