/*
 * Represents one persisted membership record that ties a PresenceZone to a door Node through two
 * foreign keys. It records an in and an out PresenceZoneMemberType for that pairing, along with a
 * primary key, two version counters and an IsDeleted flag. Every property keeps its value in a
 * private field and sends writes through base-class helpers, passing the property's own name as a
 * string. Each key property shares its key field and cached reference with its navigation
 * property, so either side can be assigned. Refresh copies values, one property at a time, from a
 * freshly loaded instance in place of the ones held here.
 */
using System;
using System.Data.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
	[DataContract]
	public class PresenceZoneMember : WelnetecEntity, IPresenceZoneMember, IDatastoreEntity 
	{
		#region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public PresenceZoneMember():base()
        {
        }
        #endregion
		#region Exposed Properties

        /// <summary>
        /// The private setter lets outside code only read this value. Inside the class, Refresh
        /// writes it even when bAutoSyncOnly is true.
        /// </summary>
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
        /// The getter passes both the stored key and the cached Node reference to GetForeignKey, so
        /// the result may be derived from either. The setter also passes _doorEnvRef by ref, so
        /// assigning a key can change the cached reference as well.
        /// </summary>
        [DataMember]
        public int DoorEnv_fk
        {
            get
            {
                return GetForeignKey<Node>(ref _doorEnv_fk, _doorEnvRef);
            }
            set
            {
                SetForeignKey<Node>(ref _doorEnv_fk, value, ref _doorEnvRef, "DoorEnv_fk");
            }
        }

        /// <summary>
        /// Unlike the version fields and Pk, this has a public setter. Refresh touches it only when
        /// bAutoSyncOnly is false.
        /// </summary>
        [DataMember]
        public PresenceZoneMemberType InFunction
        {
            get
            {
                return _inFunction;
            }
            set
            {
                SetProperty(ref _inFunction, value, "InFunction");
            }
        }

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
        public PresenceZoneMemberType OutFunction
        {
            get
            {
                return _outFunction;
            }
            set
            {
                SetProperty(ref _outFunction, value, "OutFunction");
            }
        }

        /// <summary>
        /// Primary key with a private setter; the EntityId setter and Refresh are the writers
        /// inside this class.
        /// </summary>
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

        /// <summary>
        /// Navigation counterpart of DoorEnv_fk over the same two fields. It has no DataMember
        /// attribute, so a serialized copy keeps only the key.
        /// </summary>
        public Node DoorEnv
        {
            get
            {
                return GetReference<Node>(ref _doorEnvRef, _doorEnv_fk);
            }
            set
            {
                SetReference<Node>(ref _doorEnvRef, value, ref _doorEnv_fk, "DoorEnv");
            }
        }

        /// <summary>
        /// Same pairing as DoorEnv, here over _presenceZoneRef and _presenceZone_fk.
        /// </summary>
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
		#endregion
		#region Protected Properties
        /// <summary>
        /// The getter reads _pk directly, while the setter goes through Pk. Writes therefore pass
        /// through SetProperty with the name "Pk", and reads skip it.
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
        /// <summary>
        /// This is non-nullable, so a new instance holds 0 until a key or a DoorEnv reference is
        /// assigned.
        /// </summary>
        private int _doorEnv_fk;
        private PresenceZoneMemberType _inFunction;
        private bool _isDeleted;
        private PresenceZoneMemberType _outFunction;
        private int _pk;
        private int _presenceZone_fk;
        private long _version;

        /// <summary>
        /// Cached Node behind DoorEnv; null on a new instance.
        /// </summary>
        private Node _doorEnvRef;

        private PresenceZone _presenceZoneRef;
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
            // These are direct casts. An entity of another type throws InvalidCastException, and a
            // null argument fails at the first member access below.
            var originalEnt = (PresenceZoneMember)originalEntity;
            var freshEnt = (PresenceZoneMember)freshEntity;

            // Synchronized
            if (NeoCompare.Compare(CreateVersion, originalEnt.CreateVersion) == true)
            {
                // Each block overwrites one property from freshEnt only when NeoCompare.Compare,
                // given the current value and originalEnt's value, yields true; otherwise the
                // local value stays. CreateVersion, Pk and Version skip the bAutoSyncOnly test, so
                // with bAutoSyncOnly true only those three can change. For example, InFunction
                // then keeps its value even when Compare yields true for it.
                CreateVersion = freshEnt.CreateVersion;
            }
            
            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(DoorEnv_fk, originalEnt.DoorEnv_fk) == true)
            {
                // Assigning through DoorEnv_fk rather than the field sends the fresh key through
                // SetForeignKey, which also receives _doorEnvRef.
                DoorEnv_fk = freshEnt.DoorEnv_fk;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(InFunction, originalEnt.InFunction) == true)
            {
                InFunction = freshEnt.InFunction;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalEnt.IsDeleted) == true)
            {
                // IsDeleted has a private setter; this assignment compiles because it sits inside
                // the class.
                IsDeleted = freshEnt.IsDeleted;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(OutFunction, originalEnt.OutFunction) == true)
            {
                OutFunction = freshEnt.OutFunction;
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
            if (NeoCompare.Compare(Version, originalEnt.Version) == true)
            {
                // Version, like CreateVersion and Pk, is taken from freshEnt in either mode
                // whenever Compare yields true.
                Version = freshEnt.Version;
            }
            
        }
		#endregion
	} // End of PresenceZoneMember class
}
