/*
 * Represents a day type record with a name, a designer group and a week-day number, serialized
 * under a data contract and implementing INamedObject. Writes go through SetProperty in the base
 * class, and EntityId maps to Pk. Refresh copies values from a freshly loaded DayType wherever
 * NeoCompare.Compare of the current and original values returns true; on an auto-sync-only pass
 * just CreateVersion, Pk and Version are considered. SpecialDays and TimeTableSegments list the
 * child entities whose DayType_fk selects this one.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
	public class DayType : WelnetecEntity, INamedObject, Solrovia.Unison.Abstractions.Interfaces.IDayType
	{

		#region Field
        long _createVersion;
        /// <summary>
        /// DesignerGroup and Name start as empty strings, not null, on a new instance.
        /// </summary>
        string _designerGroup = string.Empty;
        bool _isDeleted;
        string _name = string.Empty;
        int _pk;
        long _version;
        int _weekDayID;
		#endregion
		#region Private Properties
        #endregion
		#region Constructor
		public DayType() {}
		#endregion

        protected override int EntityId
        {
            get { return _pk;}
            // Writes route through Pk so SetProperty runs.
            set { Pk = value; }
        }

        /// <summary>
        /// Both arguments are cast straight to DayType, so any other entity type throws
        /// InvalidCastException.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
            // Get the properties of the original entity
			var original = (DayType) originalEntity;

            // Get the properties of the fresh entity
            var fresh = (DayType)freshEntity;

			if (NeoLinq.NeoCompare.Compare(CreateVersion,  original.CreateVersion))
                CreateVersion = fresh.CreateVersion;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(DesignerGroup,  original.DesignerGroup))
                DesignerGroup = fresh.DesignerGroup;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(IsDeleted,  original.IsDeleted))
                IsDeleted = fresh.IsDeleted;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(Name,  original.Name))
                Name = fresh.Name;

            // Compare the Primary Key and update if needed)
			if (NeoLinq.NeoCompare.Compare(Pk,  original.Pk))
                Pk = fresh.Pk;

			if (NeoLinq.NeoCompare.Compare(Version,  original.Version))
                Version = fresh.Version;

			// WeekDayID is copied like the other ints; the class accepts any int value for it.
			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(WeekDayID,  original.WeekDayID))
                WeekDayID = fresh.WeekDayID;
		}

		#region Public Properties
		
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
        public string DesignerGroup
        {
            get { return _designerGroup; }
            set
            {
                SetProperty(ref _designerGroup, value, "DesignerGroup");
            }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            // IsDeleted has a private setter, so only Refresh in this class changes it.
            private set
            {
                SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }

        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                SetProperty(ref _name, value, "Name");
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
        public long Version
        {
            get { return _version; }
            private set
            {
                SetProperty(ref _version, value, "Version");
            }
        }

        [DataMember]
        public int WeekDayID
        {
            get { return _weekDayID; }
            set
            {
                SetProperty(ref _weekDayID, value, "WeekDayID");
            }
        }


        /// <summary>
        /// Not serialized; each access asks GetCollection for SpecialDay entities keyed by
        /// DayType_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoLinq.NeoEntityCollection<SpecialDay> SpecialDays
        {
            get { return GetCollection<SpecialDay>(o => o.DayType_fk);}
        }

        /// <summary>
        /// TimeTableSegments follows the same pattern, keyed by each segment's DayType_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoLinq.NeoEntityCollection<TimeTableSegment> TimeTableSegments
        {
            get { return GetCollection<TimeTableSegment>(o => o.DayType_fk);}
        }

        #endregion
    }
}
