/*
 * Models a persisted record that links a User to a PresenceZone by foreign keys. It also holds an
 * EntranceTime, a primary key, two version counters and an IsDeleted flag. Scalar properties wrap
 * private fields and write through SetProperty under their own names. Each key property shares a
 * key field and a cached reference with its navigation property through the base-class foreign-key
 * helpers. Refresh takes values from a freshly loaded instance: it always considers Pk and the two
 * versions, and the rest only when bAutoSyncOnly is false.
 */
using System;
using System.Data.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
	[DataContract]
	public class PresenceZoneUser : WelnetecEntity, IPresenceZoneUser, IDatastoreEntity 
	{
		#region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public PresenceZoneUser():base()
        {
        }
        #endregion
		#region Exposed Properties

        [DataMember]
        public long CreateVersion
        {
            get
            {
                return _createVersion;
            }
            private set
            {
                SetProperty(ref _createVersion, value, "CreateVersion");
            }
        }

        /// <summary>
        /// DateTime is a value type, so a new instance holds DateTime.MinValue until this is
        /// assigned.
        /// </summary>
        [DataMember]
        public DateTime EntranceTime
        {
            get
            {
                return _entranceTime;
            }
            set
            {
                SetProperty(ref _entranceTime, value, "EntranceTime");
            }
        }

        /// <summary>
        /// The setter is private, so outside code cannot change this flag; within the class,
        /// Refresh can.
        /// </summary>
        [DataMember]
        public bool IsDeleted
        {
            get
            {
                return _isDeleted;
            }
            private set
            {
                SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }

        [DataMember]
        public int Pk
        {
            get
            {
                return _pk;
            }
            private set
            {
                SetProperty(ref _pk, value, "Pk");
            }
        }

        [DataMember]
        public int PresenceZone_fk
        {
            get
            {
                return GetForeignKey<PresenceZone>(ref _presenceZone_fk, _presenceZoneRef);
            }
            set
            {
                SetForeignKey<PresenceZone>(ref _presenceZone_fk, value, ref _presenceZoneRef, "PresenceZone_fk");
            }
        }

        /// <summary>
        /// Like PresenceZone_fk, this reads through GetForeignKey with the cached User. It writes
        /// through SetForeignKey, which also receives _userRef by ref.
        /// </summary>
        [DataMember]
        public int User_fk
        {
            get
            {
                return GetForeignKey<User>(ref _user_fk, _userRef);
            }
            set
            {
                SetForeignKey<User>(ref _user_fk, value, ref _userRef, "User_fk");
            }
        }

        [DataMember]
        public long Version
        {
            get
            {
                return _version;
            }
            private set
            {
                SetProperty(ref _version, value, "Version");
            }
        }

        public PresenceZone PresenceZone
        {
            get
            {
                return GetReference<PresenceZone>(ref _presenceZoneRef, _presenceZone_fk);
            }
            set
            {
                SetReference<PresenceZone>(ref _presenceZoneRef, value, ref _presenceZone_fk, "PresenceZone");
            }
        }

        /// <summary>
        /// Not a DataMember, so serialization keeps User_fk and drops the User object.
        /// </summary>
        public User User
        {
            get
            {
                return GetReference<User>(ref _userRef, _user_fk);
            }
            set
            {
                SetReference<User>(ref _userRef, value, ref _user_fk, "User");
            }
        }
		#endregion
		#region Protected Properties
        /// <summary>
        /// Reads return _pk as stored; writes go through the private Pk setter and so through
        /// SetProperty.
        /// </summary>
        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }
		#endregion
		#region Private Properties
		#endregion
		#region State Members
        // State members initially hold their default values.

        private long _createVersion;
        private DateTime _entranceTime;
        private bool _isDeleted;
        private int _pk;
        private int _presenceZone_fk;
        /// <summary>
        /// An int key, so 0 on a new instance until a key or User is assigned.
        /// </summary>
        private int _user_fk;
        private long _version;

        private PresenceZone _presenceZoneRef;

        private User _userRef;
		#endregion 
		#region Protected Methods
		/// <summary>
		/// Refresh entity when conflict happens
		/// </summary>
		/// <param name="originalEntity">(Cached) Entity from outer context</param>
		/// <param name="freshEntity">Entity in current context (from DB)</param>
        /// <param name="bAutoSyncOnly">If is for auto syncing only (do not refresh other than synchronized properties)</param>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // A wrong entity type throws InvalidCastException here, and a null argument fails when
            // its members are read below.
            var originalEnt = (PresenceZoneUser)originalEntity;
            var freshEnt = (PresenceZoneUser)freshEntity;

            // Synchronized
            if (NeoCompare.Compare(CreateVersion, originalEnt.CreateVersion) == true)
            {
                // Each block copies one value from freshEnt only when NeoCompare.Compare of the
                // current value against originalEnt's value yields true. CreateVersion, Pk and
                // Version ignore bAutoSyncOnly.
                CreateVersion = freshEnt.CreateVersion;
            }
            
            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(EntranceTime, originalEnt.EntranceTime) == true)
            {
                // EntranceTime is replaced only when bAutoSyncOnly is false and Compare yields
                // true for it. With bAutoSyncOnly true, the local time survives.
                EntranceTime = freshEnt.EntranceTime;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalEnt.IsDeleted) == true)
            {
                IsDeleted = freshEnt.IsDeleted;
            }

            // Synchronized
            if (NeoCompare.Compare(Pk, originalEnt.Pk) == true)
            {
                Pk = freshEnt.Pk;
            }
            
            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(PresenceZone_fk, originalEnt.PresenceZone_fk) == true)
            {
                PresenceZone_fk = freshEnt.PresenceZone_fk;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(User_fk, originalEnt.User_fk) == true)
            {
                // Assigning through User_fk routes the fresh key through SetForeignKey, so
                // _userRef is passed along as well.
                User_fk = freshEnt.User_fk;
            }

            // Synchronized
            if (NeoCompare.Compare(Version, originalEnt.Version) == true)
            {
                // Version is considered in both modes.
                Version = freshEnt.Version;
            }
            
        }
		#endregion
	} // End of PresenceZoneUser class
}
