/*
 * Represents a persisted segmentation profile. It holds a name, a description, a MustBeAttended
 * switch, a primary key, two version counters and an IsDeleted flag, plus read-only collections of
 * the entities that refer to it. Each collection is produced by GetCollection from a lambda that
 * names the foreign-key property on the child type. Thirteen of the fifteen use
 * SegmentationProfile_fk, while OperatorGroup and ProfileAccess use DefaultProfile_fk and
 * Profile_fk. The collections carry IgnoreDataMember, so only the scalar properties travel in a
 * serialized copy. Refresh copies those scalars from a freshly loaded instance and does not touch
 * the collections.
 */
using System;
using System.Data.Linq;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
	[DataContract]
	public class SegmentationProfile : WelnetecEntity, ISegmentationProfile, INamedObject, IDatastoreEntity 
	{
		#region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public SegmentationProfile():base()
        {
        }
        #endregion
		#region Exposed Properties

        /// <summary>
        /// Private setter: it is written only from inside the class, by Refresh in either mode.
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
        /// Starts as an empty string from _description's initializer; the setter does not check for
        /// null.
        /// </summary>
        [DataMember]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                SetProperty(ref _description, value, "Description");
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

        /// <summary>
        /// A plain bool with no initializer, so a new profile starts with false.
        /// </summary>
        [DataMember]
        public bool MustBeAttended
        {
            get
            {
                return _mustBeAttended;
            }
            set
            {
                SetProperty(ref _mustBeAttended, value, "MustBeAttended");
            }
        }

        /// <summary>
        /// Like Description, it starts empty and is refreshed only when bAutoSyncOnly is false.
        /// </summary>
        [DataMember]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetProperty(ref _name, value, "Name");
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
        /// Getter only. Each read calls GetCollection again, passing a lambda that selects
        /// AccessGroup by its SegmentationProfile_fk. IgnoreDataMember keeps it out of
        /// serialization.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AccessGroup> AccessGroups
        {
            get
            {
                return GetCollection<AccessGroup>(o => o.SegmentationProfile_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<AlarmType> AlarmTypes
        {
            get
            {
                return GetCollection<AlarmType>(o => o.SegmentationProfile_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<CardLayout> CardLayouts
        {
            get
            {
                return GetCollection<CardLayout>(o => o.SegmentationProfile_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<CardProfile> CardProfiles
        {
            get
            {
                return GetCollection<CardProfile>(o => o.SegmentationProfile_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<ClientRole> ClientRoles
        {
            get
            {
                return GetCollection<ClientRole>(o => o.SegmentationProfile_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<GraphicView> GraphicViews
        {
            get
            {
                return GetCollection<GraphicView>(o => o.SegmentationProfile_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<LogQuery> LogQueries
        {
            get
            {
                return GetCollection<LogQuery>(o => o.SegmentationProfile_fk);
            }
        }

        /// <summary>
        /// Selects Node entities by SegmentationProfile_fk; PresenceZoneMember's DoorEnv refers to
        /// the same Node type.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<Node> Nodes
        {
            get
            {
                return GetCollection<Node>(o => o.SegmentationProfile_fk);
            }
        }

        /// <summary>
        /// Selects OperatorGroup entities by DefaultProfile_fk, not SegmentationProfile_fk. This is
        /// a different link from the OperatorGroupSegmentationProfiles collection below.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<OperatorGroup> DefaultProfileOperatorGroups
        {
            get
            {
                return GetCollection<OperatorGroup>(o => o.DefaultProfile_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<OperatorGroupSegmentationProfile> OperatorGroupSegmentationProfiles
        {
            get
            {
                return GetCollection<OperatorGroupSegmentationProfile>(o => o.SegmentationProfile_fk);
            }
        }

        /// <summary>
        /// Selects ProfileAccess entities by their Profile_fk property rather than
        /// SegmentationProfile_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<ProfileAccess> ProfileProfileAccesses
        {
            get
            {
                return GetCollection<ProfileAccess>(o => o.Profile_fk);
            }
        }

        /// <summary>
        /// Uses Report.SegmentationProfile_fk, which is an int?, as the link to this profile.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<Report> Reports
        {
            get
            {
                return GetCollection<Report>(o => o.SegmentationProfile_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<SelectedSegmentationProfile> SelectedSegmentationProfiles
        {
            get
            {
                return GetCollection<SelectedSegmentationProfile>(o => o.SegmentationProfile_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<TermTemplate> TermTemplates
        {
            get
            {
                return GetCollection<TermTemplate>(o => o.SegmentationProfile_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<User> Users
        {
            get
            {
                return GetCollection<User>(o => o.SegmentationProfile_fk);
            }
        }
		#endregion
		#region Protected Properties
        /// <summary>
        /// Reads return _pk directly; writes go through the private Pk setter and SetProperty.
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
        /// Both string fields start as empty strings, so Description and Name are non-null on a new
        /// instance until null is assigned.
        /// </summary>
        private string _description = string.Empty;
        private bool _isDeleted;
        private bool _mustBeAttended;
        private string _name = string.Empty;
        /// <summary>
        /// A new profile has Pk 0 until the EntityId setter or Refresh assigns a key.
        /// </summary>
        private int _pk;
        private long _version;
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
            // Direct casts: another entity type throws InvalidCastException, and a null argument
            // fails when its members are read below.
            var originalEnt = (SegmentationProfile)originalEntity;
            var freshEnt = (SegmentationProfile)freshEntity;

            // Synchronized
            if (NeoCompare.Compare(CreateVersion, originalEnt.CreateVersion) == true)
            {
                // A property takes freshEnt's value only when NeoCompare.Compare of the current
                // value and originalEnt's value yields true. With bAutoSyncOnly true, only
                // CreateVersion, Pk and Version can change.
                CreateVersion = freshEnt.CreateVersion;
            }
            
            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(Description, originalEnt.Description) == true)
            {
                Description = freshEnt.Description;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalEnt.IsDeleted) == true)
            {
                IsDeleted = freshEnt.IsDeleted;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(MustBeAttended, originalEnt.MustBeAttended) == true)
            {
                // MustBeAttended, Description, Name and IsDeleted all follow the bAutoSyncOnly
                // guard.
                MustBeAttended = freshEnt.MustBeAttended;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(Name, originalEnt.Name) == true)
            {
                Name = freshEnt.Name;
            }

            // Synchronized
            if (NeoCompare.Compare(Pk, originalEnt.Pk) == true)
            {
                // Pk is compared and copied in both modes, like the two version counters.
                Pk = freshEnt.Pk;
            }
            
            // Synchronized
            if (NeoCompare.Compare(Version, originalEnt.Version) == true)
            {
                // Version and CreateVersion have private setters, so Refresh is the place in this
                // class where stored versions are replaced.
                Version = freshEnt.Version;
            }
            
        }
		#endregion
	} // End of SegmentationProfile class
}
