/*
 * Maps one access entry linking an operator group to an optional segmentation profile and an
 * optional limiting term. It also holds a detail id, a view Guid, an elevation flag, a soft-delete
 * flag and version counters. Each foreign key is kept alongside a cached reference through paired
 * GetForeignKey/SetForeignKey and GetReference/SetReference calls. Clone copies the editable
 * values into a new instance, and Refresh merges a reloaded copy into this one field by field
 * against an original snapshot.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using WELNETEC.Support;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// LimitTerm, OperatorGroup and Profile carry no DataMember, so serialized copies hold only
    /// their foreign keys.
    /// </summary>
    [DataContract]
    public class ProfileAccess : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, IDatabaseEntity, IDatastoreEntity, IProfileAccess
    {
        #region Fields

        private long _createVersion;
        private int _detailID;
        private bool _isDeleted;
        /// <summary>
        /// LimitTerm_fk and Profile_fk are nullable, so those links are optional. OperatorGroup_fk
        /// is a plain int and always holds some value, 0 by default.
        /// </summary>
        private int? _limitTerm_fk;
        private int _operatorGroup_fk;
        private int _pk;
        private int? _profile_fk;
        private bool _toBeElevated;
        private long _version;
        private Guid _viewID;
        private Term _limitTermRef;
        private OperatorGroup _operatorGroupRef;
        private SegmentationProfile _profileRef;
        #endregion Fields

        #region Constructors
        #endregion Constructors


        #region Data Members

        /// <summary>
        /// Like Pk, Version and IsDeleted, this has a private setter; inside the class only Refresh
        /// writes it.
        /// </summary>
        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set
            {
                SetProperty(ref _createVersion, value, "CreateVersion");
            }
        }

        [DataMember]
        public int DetailID
        {
            get { return _detailID; }
            set
            {
                SetProperty(ref _detailID, value, "DetailID");
            }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set
            {
                SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }

        [DataMember]
        public int? LimitTerm_fk
        {
            // A null key means no term is linked. The getter is given the cached Term as well as
            // the stored key, matching how the LimitTerm property handles the same pair from the
            // reference side.
            get { return GetForeignKey<Term>(ref _limitTerm_fk, _limitTermRef); }
            set
            {
                SetForeignKey(ref _limitTerm_fk, value, ref _limitTermRef, "LimitTerm_fk");
            }
        }

        [DataMember]
        public int OperatorGroup_fk
        {
            get { return GetForeignKey<OperatorGroup>(ref _operatorGroup_fk, _operatorGroupRef); }
            set
            {
                SetForeignKey(ref _operatorGroup_fk, value, ref _operatorGroupRef, "OperatorGroup_fk");
            }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set
            {
                SetProperty(ref _pk, value, "Pk");
            }
        }

        [DataMember]
        public int? Profile_fk
        {
            get { return GetForeignKey<SegmentationProfile>(ref _profile_fk, _profileRef); }
            set
            {
                SetForeignKey(ref _profile_fk, value, ref _profileRef, "Profile_fk");
            }
        }

        [DataMember]
        public bool ToBeElevated
        {
            get { return _toBeElevated; }
            set
            {
                SetProperty(ref _toBeElevated, value, "ToBeElevated");
            }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set
            {
                SetProperty(ref _version, value, "Version");
            }
        }

        [DataMember]
        public Guid ViewID
        {
            get { return _viewID; }
            set
            {
                SetProperty(ref _viewID, value, "ViewID");
            }
        }
        #endregion Data Members

        #region Reference Members

        public Term LimitTerm
        {
            get { return GetReference(ref _limitTermRef, _limitTerm_fk); }
            set
            {
                SetReference(ref _limitTermRef, value, ref _limitTerm_fk, "LimitTerm");
            }
        }

        public OperatorGroup OperatorGroup
        {
            get { return GetReference(ref _operatorGroupRef, _operatorGroup_fk); }
            set
            {
                SetReference(ref _operatorGroupRef, value, ref _operatorGroup_fk, "OperatorGroup");
            }
        }

        public SegmentationProfile Profile
        {
            get { return GetReference(ref _profileRef, _profile_fk); }
            set
            {
                SetReference(ref _profileRef, value, ref _profile_fk, "Profile");
            }
        }
        #endregion Reference Members

        #region Methods

        public ProfileAccess Clone()
        {
            // Copies DetailID, ViewID, ToBeElevated and the three references into a new object.
            // Pk, Version, CreateVersion and IsDeleted are not copied, so they stay at their
            // defaults. Each reference is read through GetReference, and the same Term,
            // OperatorGroup and SegmentationProfile instances are passed to the new object's
            // reference setters rather than copies. The foreign-key properties are not assigned
            // directly.
            return new ProfileAccess
            {
                DetailID = DetailID,
                LimitTerm = LimitTerm,
                OperatorGroup = OperatorGroup,
                Profile = Profile,
                ViewID = ViewID,
                ToBeElevated = ToBeElevated
            };
        }

        #endregion Methods

        #region Enums
        #endregion Enums


        #region Plumbing

        /// <summary>
        /// Assigning EntityId goes through the private Pk setter rather than the field.
        /// </summary>
        protected override int EntityId { get { return _pk; } set { Pk = value; } }

        // ReSharper disable ImplicitlyCapturedClosure
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // With bAutoSyncOnly set, only CreateVersion, Pk and Version can change; DetailID, the
            // three foreign keys, ToBeElevated, ViewID and IsDeleted keep their local values.
            // Otherwise each field takes the fresh value when NeoCompare.Compare of the current
            // and original values returns true. Foreign keys are copied through their properties,
            // so SetForeignKey receives the cached references as well.
            ProfileAccess original = (ProfileAccess)originalEntity;
            ProfileAccess fresh = (ProfileAccess)freshEntity;
            if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
            {
                this.CreateVersion = fresh.CreateVersion;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(DetailID, original.DetailID))
            {
                this.DetailID = fresh.DetailID;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
            {
                this.IsDeleted = fresh.IsDeleted;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(LimitTerm_fk, original.LimitTerm_fk))
            {
                this.LimitTerm_fk = fresh.LimitTerm_fk;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(OperatorGroup_fk, original.OperatorGroup_fk))
            {
                this.OperatorGroup_fk = fresh.OperatorGroup_fk;
            }
            if (NeoCompare.Compare(Pk, original.Pk))
            {
                this.Pk = fresh.Pk;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(Profile_fk, original.Profile_fk))
            {
                this.Profile_fk = fresh.Profile_fk;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(ToBeElevated, original.ToBeElevated))
            {
                this.ToBeElevated = fresh.ToBeElevated;
            }
            if (NeoCompare.Compare(Version, original.Version))
            {
                this.Version = fresh.Version;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(ViewID, original.ViewID))
            {
                this.ViewID = fresh.ViewID;
            }
        }
        // ReSharper restore ImplicitlyCapturedClosure
        #endregion Plumbing
    }

    #region Table Extensions
    #endregion Table Extensions
}
