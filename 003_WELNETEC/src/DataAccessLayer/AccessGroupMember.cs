/*
 * Holds one access-group membership: it links an access group to a door-environment node,
 * optionally through in and out time tables, and limits it to a validity window. Each relation is
 * kept as a key field plus a cached reference field. The *_fk property and the reference property
 * of the same relation both pass that same pair to the base-class helpers. Refresh merges a
 * freshly loaded copy into this instance field by field. ValidFromLocal and ValidUntilLocal
 * convert between local time and the stored universal time. All scalar columns are serialized
 * through DataContract members.
 */
using System;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Runtime.Serialization;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class AccessGroupMember : WelnetecEntity, IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.IAccessGroupMember
    {
        #region Members

        /// <summary>
        /// Each key field is paired with a cached reference field below, such as _accessGroup_fk
        /// with _accessGroupRef. The key property and the reference property of that relation both
        /// hand this same pair to the base helpers.
        /// </summary>
        private int _accessGroup_fk;
        private long _createVersion;
        private int _doorEnv_fk;
        private Boolean _isDeleted;
        private int _pk;
        /// <summary>
        /// The two time-table keys are nullable, so a member may have neither, either or both time
        /// tables; ToString picks its format from which of those references are non-null.
        /// </summary>
        private Nullable<int> _timeTableIn_fk;
        private Nullable<int> _timeTableOut_fk;
        /// <summary>
        /// The Local properties store these as universal time, except that the Tools.MinDateTime
        /// and Tools.MaxDateTime sentinels are stored unconverted.
        /// </summary>
        private System.DateTime _validFrom;
        private System.DateTime _validUntil;
        private long _version;
        private AccessGroup _accessGroupRef;
        private Node _doorEnvRef;
        private Node _timeTableInRef;
        private Node _timeTableOutRef;

        #endregion

        #region Methods

        /// <summary>
        /// Builds a comma-separated label that always ends with the door environment's name, led by
        /// whichever time-table references are set.
        /// </summary>
        public override string ToString()
        {
            if (TimeTableIn != null && TimeTableOut != null)
            {
                return String.Format("{0}, {1}, {2}", TimeTableIn.Name, TimeTableOut, DoorEnv.Name);
            }

            if (TimeTableIn != null)
            {
                return String.Format("{0}, {1}", TimeTableIn.Name, DoorEnv.Name);
            }
            else if (TimeTableOut != null)
            {
                return String.Format("{0}, {1}", TimeTableOut.Name, DoorEnv.Name);
            }

            return String.Format("{0}", DoorEnv.Name);
        }

        #endregion

        #region Validity Convenience

        public DateTime ValidFromLocal
        {
            // Returns the MinDateTime sentinel untouched so it still equals Tools.MinDateTime
            // after a round trip; any other value is converted for display.
            get { return ValidFrom == WELNETEC.Support.Tools.MinDateTime ? ValidFrom : ValidFrom.ToLocalTime(); }
            set { ValidFrom = value == WELNETEC.Support.Tools.MinDateTime ? value : value.ToUniversalTime(); }
        }

        public DateTime ValidUntilLocal
        {
            // Same sentinel rule as ValidFromLocal, but for Tools.MaxDateTime.
            get { return ValidUntil == WELNETEC.Support.Tools.MaxDateTime ? ValidUntil : ValidUntil.ToLocalTime(); }
            set
            {
                if (value == WELNETEC.Support.Tools.MaxDateTime)
                {
                    // wants infinite time, don't set to universal time
                    ValidUntil = value;
                }
                else if (value.Hour == 0 && value.Minute == 0 && value.Second == 0)
                {
                    // They probably left the time at its default value so set it to midnight
                    var newValue = new DateTime(value.Year, value.Month, value.Day, 23, 59, 59);
                    // Example: a value of 00:00:00 on some day becomes 23:59:59 that same day
                    // before conversion, so the membership covers the whole chosen day. The new
                    // DateTime has Kind Unspecified, which ToUniversalTime treats as local.
                    // Milliseconds are not checked, so 00:00:00.500 also counts as this case.
                    ValidUntil = newValue.ToUniversalTime();
                }
                else
                {
                    // Any other time of day is kept as entered and only converted to universal
                    // time.
                    ValidUntil = value.ToUniversalTime();
                }
            }
        }

        #endregion

        #region Custom entity methods

        /// <summary>
        /// The base-class identity is the primary key. The setter goes through Pk so SetProperty
        /// sees the change, while the getter reads the field directly.
        /// </summary>
        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// Each field takes the fresh value only when NeoCompare.Compare returns true for this
        /// instance's current value and the original snapshot. With bAutoSyncOnly set, only
        /// CreateVersion, Pk and Version are considered, and the editable columns are left alone.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // These casts throw InvalidCastException if either entity is not an AccessGroupMember.
            AccessGroupMember originalPocoEntity = (AccessGroupMember)originalEntity;
            AccessGroupMember freshPocoEntity = (AccessGroupMember)freshEntity;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(AccessGroup_fk, originalPocoEntity.AccessGroup_fk))
                AccessGroup_fk = freshPocoEntity.AccessGroup_fk;
            if (NeoLinq.NeoCompare.Compare(CreateVersion, originalPocoEntity.CreateVersion))
                CreateVersion = freshPocoEntity.CreateVersion;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(DoorEnv_fk, originalPocoEntity.DoorEnv_fk))
                DoorEnv_fk = freshPocoEntity.DoorEnv_fk;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(IsDeleted, originalPocoEntity.IsDeleted))
                IsDeleted = freshPocoEntity.IsDeleted;
            if (NeoLinq.NeoCompare.Compare(Pk, originalPocoEntity.Pk))
                Pk = freshPocoEntity.Pk;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(TimeTableIn_fk, originalPocoEntity.TimeTableIn_fk))
                TimeTableIn_fk = freshPocoEntity.TimeTableIn_fk;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(TimeTableOut_fk, originalPocoEntity.TimeTableOut_fk))
                TimeTableOut_fk = freshPocoEntity.TimeTableOut_fk;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(ValidFrom, originalPocoEntity.ValidFrom))
                ValidFrom = freshPocoEntity.ValidFrom;
            if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(ValidUntil, originalPocoEntity.ValidUntil))
                ValidUntil = freshPocoEntity.ValidUntil;
            if (NeoLinq.NeoCompare.Compare(Version, originalPocoEntity.Version))
                Version = freshPocoEntity.Version;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Getter and setter give the base helpers both the key field and the cached AccessGroup
        /// reference, so this key and the AccessGroup property below work on the same pair.
        /// </summary>
        [DataMember]
        public Int32 AccessGroup_fk
        {
            get
            {
                return this.GetForeignKey(ref this._accessGroup_fk, this._accessGroupRef);
            }
            set
            {
                this.SetForeignKey(ref this._accessGroup_fk, value, ref this._accessGroupRef, "AccessGroup_fk");
            }
        }

        [DataMember]
        public Int64 CreateVersion
        {
            get
            {
                return this._createVersion;
            }
            // Code outside this class cannot assign CreateVersion, IsDeleted, Pk or Version
            // directly; inside it, Refresh assigns them and EntityId assigns Pk.
            private set
            {
                this.SetProperty(ref this._createVersion, value, "CreateVersion");
            }
        }

        [DataMember]
        public Int32 DoorEnv_fk
        {
            get
            {
                return this.GetForeignKey(ref this._doorEnv_fk, this._doorEnvRef);
            }
            set
            {
                this.SetForeignKey(ref this._doorEnv_fk, value, ref this._doorEnvRef, "DoorEnv_fk");
            }
        }

        [DataMember]
        public Boolean IsDeleted
        {
            get
            {
                return this._isDeleted;
            }
            private set
            {
                this.SetProperty(ref this._isDeleted, value, "IsDeleted");
            }
        }

        [DataMember]
        public Int32 Pk
        {
            get
            {
                return this._pk;
            }
            private set
            {
                this.SetProperty(ref this._pk, value, "Pk");
            }
        }

        /// <summary>
        /// A null key is allowed here, yet it goes through the same base key helpers as the
        /// non-nullable keys.
        /// </summary>
        [DataMember]
        public Nullable<Int32> TimeTableIn_fk
        {
            get
            {
                return this.GetForeignKey(ref this._timeTableIn_fk, this._timeTableInRef);
            }
            set
            {
                this.SetForeignKey(ref this._timeTableIn_fk, value, ref this._timeTableInRef, "TimeTableIn_fk");
            }
        }

        [DataMember]
        public Nullable<Int32> TimeTableOut_fk
        {
            get
            {
                return this.GetForeignKey(ref this._timeTableOut_fk, this._timeTableOutRef);
            }
            set
            {
                this.SetForeignKey(ref this._timeTableOut_fk, value, ref this._timeTableOutRef, "TimeTableOut_fk");
            }
        }

        [DataMember]
        public System.DateTime ValidFrom
        {
            get
            {
                return this._validFrom;
            }
            set
            {
                this.SetProperty(ref this._validFrom, value, "ValidFrom");
            }
        }

        [DataMember]
        public System.DateTime ValidUntil
        {
            get
            {
                return this._validUntil;
            }
            set
            {
                this.SetProperty(ref this._validUntil, value, "ValidUntil");
            }
        }

        [DataMember]
        public Int64 Version
        {
            get
            {
                return this._version;
            }
            private set
            {
                this.SetProperty(ref this._version, value, "Version");
            }
        }

        #endregion

        #region Reference Properties

        /// <summary>
        /// Reference properties read and write the same field pair as the matching *_fk properties;
        /// the name passed to SetReference is the reference property's own name, not the key's.
        /// </summary>
        public AccessGroup AccessGroup
        {
            get
            {
                return GetReference(ref this._accessGroupRef, _accessGroup_fk);
            }
            set
            {
                SetReference(ref this._accessGroupRef, value, ref this._accessGroup_fk, "AccessGroup");
            }
        }

        public Node DoorEnv
        {
            get
            {
                return GetReference(ref this._doorEnvRef, _doorEnv_fk);
            }
            set
            {
                SetReference(ref this._doorEnvRef, value, ref this._doorEnv_fk, "DoorEnv");
            }
        }

        public Node TimeTableIn
        {
            get
            {
                return GetReference(ref this._timeTableInRef, _timeTableIn_fk);
            }
            set
            {
                SetReference(ref this._timeTableInRef, value, ref this._timeTableIn_fk, "TimeTableIn");
            }
        }

        public Node TimeTableOut
        {
            get
            {
                return GetReference(ref this._timeTableOutRef, _timeTableOut_fk);
            }
            set
            {
                SetReference(ref this._timeTableOutRef, value, ref this._timeTableOut_fk, "TimeTableOut");
            }
        }

        #endregion
    }
}
