/*
 * Holds one alarm note record as a serializable entity: a note date and text, the alarm and
 * operator keys, the operator's name, and the row's Pk and Version. Every public property reads
 * its backing field directly and writes through SetProperty with its own property name, so all
 * changes take one inherited path. Refresh merges a newer copy into this instance one property at
 * a time. It compares each current value against an original snapshot and takes the fresh value
 * only when NeoCompare.Compare returns true.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
        [DataContract]
        public partial class AlarmNoteLog : WelnetecEntity, IAlarmNoteLog 
        {
            private DateTime _alarmNoteDate;
            /// <summary>
            /// AlarmPk and OperatorPk are plain ints written through SetProperty, with no cached
            /// referenced object kept beside them as the _fk keys of the other entities have.
            /// </summary>
            private int _alarmPk;
            private int _operatorPk;
            private int _pk;
            private long _version;
		
	        /// <summary>
	        /// Both strings start as string.Empty, so a newly built note returns an empty text and
	        /// operator name, not null, before anything is assigned.
	        /// </summary>
	        private string _alarmNoteText = string.Empty;
		    private string _operatorName = string.Empty;
	
            /// <summary>
            /// The setter goes through Pk rather than writing _pk, so an identity assigned via the
            /// base class takes the same SetProperty path that Refresh uses.
            /// </summary>
            protected override int EntityId
            {
                get { return _pk; }
                set { Pk = value; }
            }

            /// <summary>
            /// Both casts throw InvalidCastException if an argument is not an AlarmNoteLog. Because
            /// the Pk comparison is never gated, original must not be null even when bAutoSyncOnly
            /// is true.
            /// </summary>
            protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
            {
                AlarmNoteLog original = (AlarmNoteLog)originalEntity;
                AlarmNoteLog fresh = (AlarmNoteLog)freshEntity;

                // With bAutoSyncOnly true, all five gated comparisons are skipped and only Pk and
                // Version are checked, so the date, text and operator data stay as they are.
                if(bAutoSyncOnly == false && NeoCompare.Compare(AlarmNoteDate,original.AlarmNoteDate)){AlarmNoteDate = fresh.AlarmNoteDate;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(AlarmNoteText,original.AlarmNoteText)){AlarmNoteText = fresh.AlarmNoteText;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(AlarmPk,original.AlarmPk)){AlarmPk = fresh.AlarmPk;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(OperatorName,original.OperatorName)){OperatorName = fresh.OperatorName;}
                if(bAutoSyncOnly == false && NeoCompare.Compare(OperatorPk,original.OperatorPk)){OperatorPk = fresh.OperatorPk;}
                // Pk and Version have private setters, so this method and the EntityId setter are
                // the only places in the class that change them.
                if(NeoCompare.Compare(Pk,original.Pk)){Pk = fresh.Pk;}
                if(NeoCompare.Compare(Version,original.Version)){Version = fresh.Version;}
            }

            [DataMember]
            public DateTime AlarmNoteDate
            {
                get { return _alarmNoteDate; }
                set { SetProperty<DateTime>(ref _alarmNoteDate, value, "AlarmNoteDate"); }
            }
		
	        [DataMember]
	        public string AlarmNoteText
            {
                get { return _alarmNoteText; }
                set { SetProperty<string>(ref _alarmNoteText, value, "AlarmNoteText"); }
            }		

            [DataMember]
            public int AlarmPk
            {
                get { return _alarmPk; }
                set { SetProperty<int>(ref _alarmPk, value, "AlarmPk"); }
            }
		
	        [DataMember]
	        public string OperatorName
            {
                get { return _operatorName; }
                set { SetProperty<string>(ref _operatorName, value, "OperatorName"); }
            }		

            [DataMember]
            public int OperatorPk
            {
                get { return _operatorPk; }
                set { SetProperty<int>(ref _operatorPk, value, "OperatorPk"); }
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
        }
}
