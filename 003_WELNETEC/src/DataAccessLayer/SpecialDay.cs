/*
 * Change-tracked entity for a named special day that links to an optional calendar and a required
 * day type, and carries a next date, a priority and a recurrence kind. Scalar properties are
 * written through SetProperty. Each foreign key is paired with a cached object reference, and the
 * shared base-class helpers handle the two fields together. Refresh merges a fresh copy of the row
 * into this instance, and an original snapshot decides which fields take the new values.
 */
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Common;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Abstractions.Enums;


namespace WELNETEC.DataAccessLayer {
	[DataContract]
		public class SpecialDay: WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, INamedObject, IContextEntity, IDatabaseEntity, IDatastoreEntity, INamedEntity, ISpecialDay { 

			private int? _calendar_fk;
			private long _createVersion;
			private int _dayType_fk;
			private bool _isDeleted;
			private string _name = string.Empty;
			private DateTime _nextDate;
			private int _pk;
			private int _priority;
			private SpecialDayRecurringType _recurring;
			private long _version;
			private Calendar _calendarRef;
			private DayType _dayTypeRef;

			/// <summary>
			/// Reads the raw key field but writes through the private Pk setter, so an identity
			/// assigned by the base class takes the same SetProperty path as every other field.
			/// </summary>
			protected override int EntityId {
			    get { return _pk; }
			    set { Pk = value; }
			}
				
			/// <summary>
			/// Both arguments are cast to SpecialDay, so another entity type throws
			/// InvalidCastException, and a null argument fails on the first property read. Each
			/// property is replaced by the fresh value only when NeoCompare.Compare of the current
			/// and original values returns true.
			/// </summary>
			protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
			{
				SpecialDay originalSpecialDay = (SpecialDay) originalEntity;
				SpecialDay freshSpecialDay = (SpecialDay) freshEntity;
		
				// With bAutoSyncOnly true, every guarded field is skipped and only CreateVersion,
				// Pk and Version are refreshed. For example, a changed Name or NextDate on the
				// fresh copy is then ignored.
				if (!bAutoSyncOnly && NeoCompare.Compare(this.Calendar_fk, originalSpecialDay.Calendar_fk))
					this.Calendar_fk = freshSpecialDay.Calendar_fk;
				if (NeoCompare.Compare(this.CreateVersion, originalSpecialDay.CreateVersion))
					this.CreateVersion = freshSpecialDay.CreateVersion;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.DayType_fk, originalSpecialDay.DayType_fk))
					this.DayType_fk = freshSpecialDay.DayType_fk;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, originalSpecialDay.IsDeleted))
					this.IsDeleted = freshSpecialDay.IsDeleted;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.Name, originalSpecialDay.Name))
					this.Name = freshSpecialDay.Name;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.NextDate, originalSpecialDay.NextDate))
					this.NextDate = freshSpecialDay.NextDate;
				if (NeoCompare.Compare(this.Pk, originalSpecialDay.Pk))
					this.Pk = freshSpecialDay.Pk;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.Priority, originalSpecialDay.Priority))
					this.Priority = freshSpecialDay.Priority;
				if (!bAutoSyncOnly && NeoCompare.Compare(this.Recurring, originalSpecialDay.Recurring))
					this.Recurring = freshSpecialDay.Recurring;
				if (NeoCompare.Compare(this.Version, originalSpecialDay.Version))
					this.Version = freshSpecialDay.Version;
			}
				
			[DataMember]
			public int? Calendar_fk {
				// The nullable key lets a special day have no calendar. The getter hands
				// GetForeignKey the key field by ref together with the cached Calendar, and the
				// setter passes both fields by ref.
				get { return GetForeignKey(ref _calendar_fk, _calendarRef); }
				set { SetForeignKey(ref _calendar_fk, value, ref _calendarRef); }
			}

			[DataMember]
			public long CreateVersion {
				get { return _createVersion; }
				private set { SetProperty(ref _createVersion, value); }
			}

			[DataMember]
			public int DayType_fk {
				// Required relation: an int key rather than int?, so an unset day type reads as
				// zero, not null.
				get { return GetForeignKey(ref _dayType_fk, _dayTypeRef); }
				set { SetForeignKey(ref _dayType_fk, value, ref _dayTypeRef); }
			}

			[DataMember]
			public bool IsDeleted {
				get { return _isDeleted; }
				private set { SetProperty(ref _isDeleted, value); }
			}

			[DataMember]
			public string Name {
				get { return _name; }
				set { SetProperty(ref _name, value); }
			}

			[DataMember]
			public DateTime NextDate {
				get { return _nextDate; }
				set { SetProperty(ref _nextDate, value); }
			}

			[DataMember]
			public int Pk {
				get { return _pk; }
				private set { SetProperty(ref _pk, value); }
			}

			[DataMember]
			public int Priority {
				get { return _priority; }
				set { SetProperty(ref _priority, value); }
			}

			[DataMember]
			public SpecialDayRecurringType Recurring {
				get { return _recurring; }
				set { SetProperty(ref _recurring, value); }
			}

			[DataMember]
			public long Version {
				get { return _version; }
				private set { SetProperty(ref _version, value); }
			}
			
			/// <summary>
			/// Navigation to the calendar, resolved by GetReference from the cached object and the
			/// key. Setting it passes the key field by ref to SetReference, so the object and the
			/// key are changed as a pair.
			/// </summary>
			public Calendar Calendar {
				get { return GetReference(ref _calendarRef, _calendar_fk); }
				set { SetReference(ref _calendarRef, value, ref _calendar_fk); }
			}
			
			public DayType DayType {
				get { return GetReference(ref _dayTypeRef, _dayType_fk); }
				set { SetReference(ref _dayTypeRef, value, ref _dayType_fk); }
			}
	}
}
