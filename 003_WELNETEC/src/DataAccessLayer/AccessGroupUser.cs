/*
 * Maps one database row linking a user to an access group for a validity window, extending
 * WelnetecEntity and implementing IAccessGroupUser through the Ed alias. Plain columns are set
 * through the base SetProperty helper along with the property name. Each of the two foreign keys
 * is handled as a pair with its cached object, through GetForeignKey/SetForeignKey and
 * GetReference/SetReference. The local-time properties convert entered times to UTC for ValidFrom
 * and ValidUntil and copy the result into the Manual fields. Refresh merges a reloaded copy into
 * this instance one property at a time.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using WELNETEC.Support;
using Ed = Solrovia.Unison.Abstractions.Interfaces.IAccessGroupUser;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class AccessGroupUser : WelnetecEntity, Ed
    {
        #region Variables ------------------------------------------------------

        /// <summary>
        /// Each foreign key field is paired with a cached reference field further down
        /// (_accessGroupRef, _userRef), and both the key and the reference accessors pass the two
        /// fields together to the base helpers.
        /// </summary>
        private int _accessGroup_fk;
        private long _createVersion;
        private bool _isDeleted;
        private DateTime _manualValidFrom;
        private DateTime _manualValidUntil;
        private int _pk;
        private int _user_fk;
        private DateTime _validFrom;
        private DateTime _validUntil;
        private long _version;
        
        private AccessGroup _accessGroupRef;
        private User _userRef;

        #endregion ----------------------------------------------------- Variables

        /// <summary>
        /// The display text is the linked access group's name, looked up through the AccessGroup
        /// reference property rather than through a stored field.
        /// </summary>
        public override string ToString()
        {
            return AccessGroup.Name;
        }

        /// <summary>
        /// Converts between the stored ValidUntil and local time, and Tools.MaxDateTime is passed
        /// through unchanged in both directions.
        /// </summary>
        public DateTime ValidUntilLocal
        {
            get
            {
                // The NEO constant (MaxDateTime) cannot be converted to local time, because that logic
                // throws an exception:
                // The UTC representation of the date falls outside the range of the Local date time.
                if( ValidUntil == Tools.MaxDateTime ) { return ValidUntil; }
                return ValidUntil.ToLocalTime();
            }
            set
            {
                // A local value whose time is 00:00:00 is read as a whole day and becomes 23:59:59
                // of that day before conversion, so an end date entered without a time still
                // covers that day. Milliseconds are not checked, so 00:00:00.500 counts as
                // midnight as well. Any other time is converted exactly as given.
                if( value == Tools.MaxDateTime )
                {
                    ValidUntil = value;
                }
                else if( value.Hour == 0 && value.Minute == 0 && value.Second == 0 )
                {
                    // The new DateTime has Kind Unspecified, and ToUniversalTime treats that as
                    // local time.
                    DateTime setMinutes = new DateTime( value.Year, value.Month, value.Day, 23, 59, 59 );
                    ValidUntil = setMinutes.ToUniversalTime();
                }
                else
                {
                    ValidUntil = value.ToUniversalTime();
                }
                // Whatever ValidUntil ends up holding, the max value included, is copied into
                // ManualValidUntil, so every set through this property updates both.
                ManualValidUntil = ValidUntil;
            }
        }

        /// <summary>
        /// Follows the same pattern as ValidUntilLocal, but Tools.MinDateTime is the value passed
        /// through and there is no end-of-day adjustment, so a local midnight start stays at
        /// midnight. The setter also mirrors the result into ManualValidFrom.
        /// </summary>
        public DateTime ValidFromLocal
        {
            get
            {
                // The NEO constant (MinDateTime) cannot be converted to local time, because that logic
                // throws an exception:
                // The time representation number is out-of-bounds. Must be between -62,135,596,800,000 and
                // 887,272,511,999,999, inclusively (Parameter 'nsec')
                if( ValidFrom == Tools.MinDateTime ) { return ValidFrom; }
                return ValidFrom.ToLocalTime();
            }
            set
            {
                if( value == Tools.MinDateTime )
                {
                    ValidFrom = value;
                }
                else
                {
                    ValidFrom = value.ToUniversalTime();
                }
                ManualValidFrom = ValidFrom;
            }
        }

        #region IDatabaseEntity Members ----------------------------------------

        /// <summary>
        /// The base class reads the id straight from the field but writes it through Pk, so an
        /// assignment still goes through SetProperty with the name "Pk".
        /// </summary>
        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// Merges a freshly loaded copy into this instance. A property takes the fresh value only
        /// when NeoCompare.Compare on its current value and the original snapshot returns true;
        /// otherwise the current value is kept. When bAutoSyncOnly is set, only CreateVersion, Pk
        /// and Version are considered, and every other column is left as it is.
        /// </summary>
        protected override void Refresh( IContextEntity originalEntity, IContextEntity freshEntity,
            bool bAutoSyncOnly = false )
        {
            // Both arguments must be AccessGroupUser instances, because any other type throws
            // InvalidCastException at these casts.
            AccessGroupUser original = (AccessGroupUser)originalEntity;
            AccessGroupUser fresh = (AccessGroupUser)freshEntity;

            if( !bAutoSyncOnly && NeoCompare.Compare( AccessGroup_fk, original.AccessGroup_fk ) )
                AccessGroup_fk = fresh.AccessGroup_fk;
            if( NeoCompare.Compare( CreateVersion, original.CreateVersion ) )
                CreateVersion = fresh.CreateVersion;
            if( !bAutoSyncOnly && NeoCompare.Compare( IsDeleted, original.IsDeleted ) )
                IsDeleted = fresh.IsDeleted;
            if( !bAutoSyncOnly && NeoCompare.Compare( ManualValidFrom, original.ManualValidFrom ) )
                ManualValidFrom = fresh.ManualValidFrom;
            if( !bAutoSyncOnly && NeoCompare.Compare( ManualValidUntil, original.ManualValidUntil ) )
                ManualValidUntil = fresh.ManualValidUntil;
            if( NeoCompare.Compare( Pk, original.Pk ) )
                Pk = fresh.Pk;
            if( !bAutoSyncOnly && NeoCompare.Compare( User_fk, original.User_fk ) )
                User_fk = fresh.User_fk;
            if( !bAutoSyncOnly && NeoCompare.Compare( ValidFrom, original.ValidFrom ) )
                ValidFrom = fresh.ValidFrom;
            if( !bAutoSyncOnly && NeoCompare.Compare( ValidUntil, original.ValidUntil ) )
                ValidUntil = fresh.ValidUntil;
            if( NeoCompare.Compare( Version, original.Version ) )
                Version = fresh.Version;
        }

        #endregion ------------------------------------------------ IDatabaseEntity

        #region Properties -----------------------------------------------------

        [DataMember]
        public int AccessGroup_fk
        {
            // The key accessors pass the cached AccessGroup object to the base helpers together
            // with the key, and the AccessGroup property below passes the key with the object. The
            // key and the object are therefore always handled as one pair.
            get { return GetForeignKey( ref _accessGroup_fk, _accessGroupRef ); }
            set { SetForeignKey( ref _accessGroup_fk, value, ref _accessGroupRef, "AccessGroup_fk" ); }
        }

        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            // CreateVersion, IsDeleted, Pk and Version have private setters. Inside this class
            // they are written only by Refresh, and Pk is also written by EntityId.
            private set { SetProperty( ref _createVersion, value, "CreateVersion" ); }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty( ref _isDeleted, value, "IsDeleted" ); }
        }

        [DataMember]
        public DateTime ManualValidFrom
        {
            get { return _manualValidFrom; }
            set { SetProperty( ref _manualValidFrom, value, "ManualValidFrom" ); }
        }

        [DataMember]
        public DateTime ManualValidUntil
        {
            get { return _manualValidUntil; }
            set { SetProperty( ref _manualValidUntil, value, "ManualValidUntil" ); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty( ref _pk, value, "Pk" ); }
        }

        [DataMember]
        public int User_fk
        {
            get { return GetForeignKey( ref _user_fk, _userRef ); }
            set { SetForeignKey( ref _user_fk, value, ref _userRef, "User_fk" ); }
        }

        [DataMember]
        public DateTime ValidFrom
        {
            get { return _validFrom; }
            set { SetProperty( ref _validFrom, value, "ValidFrom" ); }
        }

        [DataMember]
        public DateTime ValidUntil
        {
            get { return _validUntil; }
            set { SetProperty( ref _validUntil, value, "ValidUntil" ); }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty( ref _version, value, "Version" ); }
        }

        #endregion -------------------------------------------------- Properties

        #region References -----------------------------------------------------

        public AccessGroup AccessGroup
        {
            get { return GetReference( ref _accessGroupRef, _accessGroup_fk ); }
            set { SetReference( ref _accessGroupRef, value, ref _accessGroup_fk, "AccessGroup" ); }
        }

        public User User
        {
            get { return GetReference( ref _userRef, _user_fk ); }
            set { SetReference( ref _userRef, value, ref _user_fk, "User" ); }
        }

        #endregion --------------------------------------------------- References

        #region Collections ----------------------------------------------------

        /// <summary>
        /// Related AccessGroupUserDate rows are gathered by their AccessGroupUser_fk key, and
        /// IgnoreDataMember keeps this collection out of the data contract.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AccessGroupUserDate> AccessGroupUserDates
        {
            get { return GetCollection( ( AccessGroupUserDate o ) => o.AccessGroupUser_fk ); }
        }

        #endregion -------------------------------------------------- Collections
    }
}
