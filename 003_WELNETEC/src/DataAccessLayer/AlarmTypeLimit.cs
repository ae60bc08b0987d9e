/*
 * Links an alarm type to a term as one serializable entity row, with creation and current versions
 * and a deleted flag. Each link is stored twice: as an int key (AlarmType_fk, Term_fk) and as a
 * cached object (_alarmTypeRef, _termRef). Both the key property and the object property hand that
 * pair to inherited helpers, so either side can be the one assigned. Refresh merges a newer copy
 * in property by property. When bAutoSyncOnly is true, it considers only CreateVersion, Pk and
 * Version.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
        [DataContract]
        public partial class AlarmTypeLimit : WelnetecEntity, IAlarmTypeLimit 
        {
            private int _alarmType_fk;
            private long _createVersion;
            private bool _isDeleted;
            private int _pk;
            private int _term_fk;
            private long _version;
            /// <summary>
            /// The cached referenced objects carry no DataMember, so DataContract serialization
            /// sends only the int keys for these links, not the objects.
            /// </summary>
            private AlarmType _alarmTypeRef;
            private Term _termRef;
	
            protected override int EntityId
            {
                get { return _pk; }
                set { Pk = value; }
            }

            protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
            {
                AlarmTypeLimit original = (AlarmTypeLimit)originalEntity;
                AlarmTypeLimit fresh = (AlarmTypeLimit)freshEntity;

                // Key writes here go through the AlarmType_fk setter, so SetForeignKey is handed
                // the cached _alarmTypeRef along with the new key, exactly as in any other
                // assignment.
                if(bAutoSyncOnly == false && NeoCompare.Compare(AlarmType_fk,original.AlarmType_fk)){AlarmType_fk = fresh.AlarmType_fk;}
                if(NeoCompare.Compare(CreateVersion,original.CreateVersion)){CreateVersion = fresh.CreateVersion;}
                // IsDeleted has a private setter, so it changes only inside this class, and an
                // auto-sync-only refresh never touches it.
                if(bAutoSyncOnly == false && NeoCompare.Compare(IsDeleted,original.IsDeleted)){IsDeleted = fresh.IsDeleted;}
                if(NeoCompare.Compare(Pk,original.Pk)){Pk = fresh.Pk;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(Term_fk,original.Term_fk)){Term_fk = fresh.Term_fk;}
                if(NeoCompare.Compare(Version,original.Version)){Version = fresh.Version;}
            }

            [DataMember]
            public int AlarmType_fk
            {
            	// The getter passes the key field by ref together with the cached reference, so
            	// GetForeignKey may update the stored key from the referenced object before
            	// returning it.
            	get { return GetForeignKey<AlarmType>(ref _alarmType_fk, _alarmTypeRef); }
	            set {  SetForeignKey<AlarmType>(ref _alarmType_fk, value, ref _alarmTypeRef, "AlarmType_fk"); }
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
            public int Pk
            {
	            get { return _pk; }
                private set { SetProperty<int>(ref _pk, value, "Pk"); }
            }		

            [DataMember]
            public int Term_fk
            {
            	get { return GetForeignKey<Term>(ref _term_fk, _termRef); }
	            set {  SetForeignKey<Term>(ref _term_fk, value, ref _termRef, "Term_fk"); }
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
            	get { return GetReference<AlarmType>(ref _alarmTypeRef, _alarmType_fk); }
	            // Setting the object also passes the key field by ref, so the helper can keep
	            // _alarmType_fk in step with the assigned AlarmType. The change is passed under
	            // the name "AlarmType", not "AlarmType_fk".
	            set {  SetReference<AlarmType>(ref _alarmTypeRef, value, ref _alarmType_fk, "AlarmType"); }
            }
                        /// <summary>
            /// Returns the Referenced <see cref="WELNETEC.DataAccessLayer.Term"/> instance.
            /// </summary>
            public Term Term
            {
            	// The Term reference works like AlarmType: the cached _termRef and _term_fk are
            	// handed to GetReference together.
            	get { return GetReference<Term>(ref _termRef, _term_fk); }
	            set {  SetReference<Term>(ref _termRef, value, ref _term_fk, "Term"); }
            }		
        }
}
