/*
 * Records that an alarm type belongs to an area-of-responsibility filter and also names the area
 * itself, with an int of filter row id flags, creation and current versions and a deleted flag.
 * Three links are each kept as an int key plus a cached object. Both the key property and the
 * object property pass that pair to inherited helpers, so the two stay together whichever one is
 * assigned. Only the keys and scalars are marked as data members for DataContract serialization.
 * Refresh merges a newer copy in property by property, and in auto-sync-only mode only
 * CreateVersion, Pk and Version are considered.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
        [DataContract]
        public partial class AreaOfResponsibilityFilterAlarmType : WelnetecEntity, IAreaOfResponsibilityFilterAlarmType 
        {
            private int _alarmType_fk;
            private int _areaOfResponsibility_fk;
            /// <summary>
            /// The parent filter's AreaOfResponsibilityFilterAlarmTypes collection selects rows by
            /// this key's property, so the value here decides which filter's collection includes
            /// the row.
            /// </summary>
            private int _areaOfResponsibilityFilter_fk;
            private long _createVersion;
            /// <summary>
            /// FilterRowIdFlags is stored, compared and refreshed as a whole int; no individual
            /// bits are read or combined in this class.
            /// </summary>
            private int _filterRowIdFlags;
            private bool _isDeleted;
            private int _pk;
            private long _version;
            private AlarmType _alarmTypeRef;
            private AreaOfResponsibility _areaOfResponsibilityRef;
            private AreaOfResponsibilityFilter _areaOfResponsibilityFilterRef;
	
            protected override int EntityId
            {
                get { return _pk; }
                set { Pk = value; }
            }

            /// <summary>
            /// The casts throw InvalidCastException on any other entity type. After them, each of
            /// the eight properties is compared on its own against the original snapshot and copied
            /// from fresh when NeoCompare.Compare returns true.
            /// </summary>
            protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
            {
                AreaOfResponsibilityFilterAlarmType original = (AreaOfResponsibilityFilterAlarmType)originalEntity;
                AreaOfResponsibilityFilterAlarmType fresh = (AreaOfResponsibilityFilterAlarmType)freshEntity;

                // The three key comparisons write through the _fk setters, so each accepted key is
                // handed to SetForeignKey along with its cached object, like a normal assignment.
                if(bAutoSyncOnly == false && NeoCompare.Compare(AlarmType_fk,original.AlarmType_fk)){AlarmType_fk = fresh.AlarmType_fk;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(AreaOfResponsibility_fk,original.AreaOfResponsibility_fk)){AreaOfResponsibility_fk = fresh.AreaOfResponsibility_fk;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(AreaOfResponsibilityFilter_fk,original.AreaOfResponsibilityFilter_fk)){AreaOfResponsibilityFilter_fk = fresh.AreaOfResponsibilityFilter_fk;}
                if(NeoCompare.Compare(CreateVersion,original.CreateVersion)){CreateVersion = fresh.CreateVersion;}
                // With bAutoSyncOnly true, a changed FilterRowIdFlags or IsDeleted in the fresh
                // copy is ignored, while a newer Version is still taken by the last, ungated
                // comparison.
                if(bAutoSyncOnly == false && NeoCompare.Compare(FilterRowIdFlags,original.FilterRowIdFlags)){FilterRowIdFlags = fresh.FilterRowIdFlags;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(IsDeleted,original.IsDeleted)){IsDeleted = fresh.IsDeleted;}
                if(NeoCompare.Compare(Pk,original.Pk)){Pk = fresh.Pk;}
                if(NeoCompare.Compare(Version,original.Version)){Version = fresh.Version;}
            }

            [DataMember]
            public int AlarmType_fk
            {
            	// The key is returned through GetForeignKey with the cached object passed
            	// alongside, so the value read can depend on _alarmTypeRef and not only on
            	// _alarmType_fk.
            	get { return GetForeignKey<AlarmType>(ref _alarmType_fk, _alarmTypeRef); }
	            set {  SetForeignKey<AlarmType>(ref _alarmType_fk, value, ref _alarmTypeRef, "AlarmType_fk"); }
            }		

            [DataMember]
            public int AreaOfResponsibility_fk
            {
            	get { return GetForeignKey<AreaOfResponsibility>(ref _areaOfResponsibility_fk, _areaOfResponsibilityRef); }
	            set {  SetForeignKey<AreaOfResponsibility>(ref _areaOfResponsibility_fk, value, ref _areaOfResponsibilityRef, "AreaOfResponsibility_fk"); }
            }		

            [DataMember]
            public int AreaOfResponsibilityFilter_fk
            {
            	get { return GetForeignKey<AreaOfResponsibilityFilter>(ref _areaOfResponsibilityFilter_fk, _areaOfResponsibilityFilterRef); }
	            set {  SetForeignKey<AreaOfResponsibilityFilter>(ref _areaOfResponsibilityFilter_fk, value, ref _areaOfResponsibilityFilterRef, "AreaOfResponsibilityFilter_fk"); }
            }		

            [DataMember]
            public long CreateVersion
            {
	            get { return _createVersion; }
                private set { SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
            }		

                    [DataMember]
                    public int FilterRowIdFlags
                    {
                        get { return _filterRowIdFlags; }
                        set { SetProperty<int>(ref _filterRowIdFlags, value, "FilterRowIdFlags"); }
                    }	

            [DataMember]
            public bool IsDeleted
            {
	            get { return _isDeleted; }
                private set { SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
            }		

            [DataMember]
            public int Pk
            {
	            get { return _pk; }
                private set { SetProperty<int>(ref _pk, value, "Pk"); }
            }		

            [DataMember]
            public long Version
            {
	            get { return _version; }
                private set { SetProperty<long>(ref _version, value, "Version"); }
            }		

                        /// <summary>
            /// Returns the Referenced <see cref="WELNETEC.DataAccessLayer.AlarmType"/> instance.
            /// </summary>
            public AlarmType AlarmType
            {
            	// The reference getter mirrors the key getter: it passes the cached object by ref
            	// with the key, so GetReference can fill _alarmTypeRef from _alarmType_fk when it
            	// is needed.
            	get { return GetReference<AlarmType>(ref _alarmTypeRef, _alarmType_fk); }
	            set {  SetReference<AlarmType>(ref _alarmTypeRef, value, ref _alarmType_fk, "AlarmType"); }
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
            /// Returns the Referenced <see cref="WELNETEC.DataAccessLayer.AreaOfResponsibilityFilter"/> instance.
            /// </summary>
            public AreaOfResponsibilityFilter AreaOfResponsibilityFilter
            {
            	// This points to the parent filter, the same one whose key property the filter's
            	// alarm-type collection uses to find this row.
            	get { return GetReference<AreaOfResponsibilityFilter>(ref _areaOfResponsibilityFilterRef, _areaOfResponsibilityFilter_fk); }
	            set {  SetReference<AreaOfResponsibilityFilter>(ref _areaOfResponsibilityFilterRef, value, ref _areaOfResponsibilityFilter_fk, "AreaOfResponsibilityFilter"); }
            }		
        }
}
