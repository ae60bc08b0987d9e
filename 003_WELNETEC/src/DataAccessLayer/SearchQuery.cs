/*
 * Stores a named, persisted search query as an XmlData string tied to a non-nullable ViewID. It
 * also holds a primary key, two version counters and an IsDeleted flag. There are no foreign keys
 * or navigation properties, so every property is a field whose writes go through SetProperty under
 * the property's name. Refresh copies values from a freshly loaded instance; with bAutoSyncOnly
 * set, it limits itself to CreateVersion, Pk and Version.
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
	public class SearchQuery : WelnetecEntity, ISearchQuery, INamedObject, IDatastoreEntity 
	{
		#region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public SearchQuery():base()
        {
        }
        #endregion
		#region Exposed Properties

        /// <summary>
        /// Private setter: only code in this class, such as Refresh, can change it.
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
        /// Starts as an empty string from _name's initializer; the setter itself does no null
        /// check.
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
        /// A non-nullable Guid, unlike Report.ViewID, so it always holds some value and cannot
        /// signal "no view" with null.
        /// </summary>
        [DataMember]
        public Guid ViewID
        {
            get
            {
                return _viewID;
            }
            set
            {
                SetProperty(ref _viewID, value, "ViewID");
            }
        }

        [DataMember]
        public string XmlData
        {
            get
            {
                return _xmlData;
            }
            set
            {
                SetProperty(ref _xmlData, value, "XmlData");
            }
        }
		#endregion
		#region Protected Properties
        /// <summary>
        /// Reads return _pk directly, while writes pass through the private Pk setter.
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
        private bool _isDeleted;
        private string _name = string.Empty;
        private int _pk;
        private long _version;
        /// <summary>
        /// A new instance holds default(Guid) until ViewID is assigned.
        /// </summary>
        private Guid _viewID;
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private string _xmlData = string.Empty;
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
            // A wrong entity type throws InvalidCastException, and a null argument fails at the
            // first member access below.
            var originalEnt = (SearchQuery)originalEntity;
            var freshEnt = (SearchQuery)freshEntity;

            // Synchronized
            if (NeoCompare.Compare(CreateVersion, originalEnt.CreateVersion) == true)
            {
                // Each property is overwritten from freshEnt only when NeoCompare.Compare of its
                // current value and originalEnt's value yields true. CreateVersion, Pk and Version
                // do not depend on bAutoSyncOnly.
                CreateVersion = freshEnt.CreateVersion;
            }
            
            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalEnt.IsDeleted) == true)
            {
                // IsDeleted is refreshed only when bAutoSyncOnly is false. Its private setter is
                // reachable here because this code is inside the class.
                IsDeleted = freshEnt.IsDeleted;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(Name, originalEnt.Name) == true)
            {
                Name = freshEnt.Name;
            }

            // Synchronized
            if (NeoCompare.Compare(Pk, originalEnt.Pk) == true)
            {
                Pk = freshEnt.Pk;
            }
            
            // Synchronized
            if (NeoCompare.Compare(Version, originalEnt.Version) == true)
            {
                // Version follows the same rule as CreateVersion and Pk, with no bAutoSyncOnly
                // test.
                Version = freshEnt.Version;
            }
            
            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(ViewID, originalEnt.ViewID) == true)
            {
                // With bAutoSyncOnly true, ViewID and XmlData keep their local values.
                ViewID = freshEnt.ViewID;
            }

            // Synchronized
            if (!bAutoSyncOnly && NeoCompare.Compare(XmlData, originalEnt.XmlData) == true)
            {
                XmlData = freshEnt.XmlData;
            }
            
        }
		#endregion
	} // End of SearchQuery class
}
