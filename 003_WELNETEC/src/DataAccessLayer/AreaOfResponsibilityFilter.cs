/*
 * Describes a named filter that belongs to an area of responsibility, with a row id, creation and
 * current versions and a deleted flag. Its scalar properties read fields directly and write
 * through SetProperty. The area link is kept as an int key plus a cached object, both handled by
 * the inherited foreign-key and reference helpers. The filter's alarm types and params are not
 * stored here; each collection is looked up through the child's own AreaOfResponsibilityFilter_fk.
 * Refresh merges a newer copy in property by property, and in auto-sync-only mode it leaves Name,
 * RowId, the area key and IsDeleted unchanged.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
        [DataContract]
        public partial class AreaOfResponsibilityFilter : WelnetecEntity, IAreaOfResponsibilityFilter 
        {
            private int _areaOfResponsibility_fk;
            private long _createVersion;
            private bool _isDeleted;
            private int _pk;
            private int _rowId;
            private long _version;
            /// <summary>
            /// This cached area object has no DataMember, so only AreaOfResponsibility_fk travels
            /// when the filter is serialized.
            /// </summary>
            private AreaOfResponsibility _areaOfResponsibilityRef;
		
	        /// <summary>
	        /// Name starts as string.Empty, so a new filter reports an empty name rather than null
	        /// until one is assigned.
	        /// </summary>
	        private string _name = string.Empty;
	
            /// <summary>
            /// The getter reads _pk directly, while the setter goes through the private Pk setter.
            /// Identity changes made by the base class therefore reach SetProperty under the name
            /// "Pk", just as a refresh does.
            /// </summary>
            protected override int EntityId
            {
                get { return _pk; }
                set { Pk = value; }
            }

            /// <summary>
            /// Seven properties are compared below, but when bAutoSyncOnly is true only
            /// CreateVersion, Pk and Version are checked. For example, a renamed filter in the
            /// fresh copy keeps its current Name in that mode.
            /// </summary>
            protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
            {
                AreaOfResponsibilityFilter original = (AreaOfResponsibilityFilter)originalEntity;
                AreaOfResponsibilityFilter fresh = (AreaOfResponsibilityFilter)freshEntity;

                if(bAutoSyncOnly == false && NeoCompare.Compare(AreaOfResponsibility_fk,original.AreaOfResponsibility_fk)){AreaOfResponsibility_fk = fresh.AreaOfResponsibility_fk;}
                if(NeoCompare.Compare(CreateVersion,original.CreateVersion)){CreateVersion = fresh.CreateVersion;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(IsDeleted,original.IsDeleted)){IsDeleted = fresh.IsDeleted;}
                // Name is copied only when NeoCompare.Compare of the current and original names
                // returns true. Each property is decided on its own, so a value held back here
                // does not stop later ones.
                if(bAutoSyncOnly == false && NeoCompare.Compare(Name,original.Name)){Name = fresh.Name;}
                if(NeoCompare.Compare(Pk,original.Pk)){Pk = fresh.Pk;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(RowId,original.RowId)){RowId = fresh.RowId;}
                if(NeoCompare.Compare(Version,original.Version)){Version = fresh.Version;}
            }

            [DataMember]
            public int AreaOfResponsibility_fk
            {
            	get { return GetForeignKey<AreaOfResponsibility>(ref _areaOfResponsibility_fk, _areaOfResponsibilityRef); }
	            set {  SetForeignKey<AreaOfResponsibility>(ref _areaOfResponsibility_fk, value, ref _areaOfResponsibilityRef, "AreaOfResponsibility_fk"); }
            }		

            [DataMember]
            public long CreateVersion
            {
	            get { return _createVersion; }
                private set { SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
            }		

            [DataMember]
            public bool IsDeleted
            {
	            get { return _isDeleted; }
                private set { SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
            }		
		
	        [DataMember]
	        public string Name
            {
                get { return _name; }
                set { SetProperty<string>(ref _name, value, "Name"); }
            }		

            [DataMember]
            public int Pk
            {
	            get { return _pk; }
                private set { SetProperty<int>(ref _pk, value, "Pk"); }
            }		

            /// <summary>
            /// RowId has a public setter, unlike Pk, so callers can change it; Refresh updates it
            /// only outside auto-sync-only mode.
            /// </summary>
            [DataMember]
            public int RowId
            {
                get { return _rowId; }
                set { SetProperty<int>(ref _rowId, value, "RowId"); }
            }	

            [DataMember]
            public long Version
            {
	            get { return _version; }
                private set { SetProperty<long>(ref _version, value, "Version"); }
            }		

                        /// <summary>
            /// Returns the Referenced <see cref="WELNETEC.DataAccessLayer.AreaOfResponsibility"/> instance.
            /// </summary>
            public AreaOfResponsibility AreaOfResponsibility
            {
            	get { return GetReference<AreaOfResponsibility>(ref _areaOfResponsibilityRef, _areaOfResponsibility_fk); }
	            set {  SetReference<AreaOfResponsibility>(ref _areaOfResponsibilityRef, value, ref _areaOfResponsibility_fk, "AreaOfResponsibility"); }
            }	
            /// <summary>
            /// Returns the list of <see cref="WELNETEC.DataAccessLayer.AreaOfResponsibilityFilterAlarmType"/> objects with <see cref="Pk"/> set as their <see cref="AreaOfResponsibilityFilter_fk"/> value.
            /// </summary>

            [IgnoreDataMember]
            public NeoEntityCollection<AreaOfResponsibilityFilterAlarmType> AreaOfResponsibilityFilterAlarmTypes
            {
                // IgnoreDataMember keeps this collection out of DataContract serialization. The
                // lambda names the child's key property rather than a value, and GetCollection is
                // called on every read, with no backing field holding the collection in this
                // class.
                get { return GetCollection<AreaOfResponsibilityFilterAlarmType>(o => o.AreaOfResponsibilityFilter_fk); }
            }
            /// <summary>
            /// Returns the list of <see cref="WELNETEC.DataAccessLayer.AreaOfResponsibilityFilterParam"/> objects with <see cref="Pk"/> set as their <see cref="AreaOfResponsibilityFilter_fk"/> value.
            /// </summary>
            [IgnoreDataMember]
            public NeoEntityCollection<AreaOfResponsibilityFilterParam> AreaOfResponsibilityFilterParams
            {
                // This is the same lookup as for alarm types, keyed on the params' own
                // AreaOfResponsibilityFilter_fk, and it is likewise excluded from serialization.
                get { return GetCollection<AreaOfResponsibilityFilterParam>(o => o.AreaOfResponsibilityFilter_fk); }
            }		
        }
}
