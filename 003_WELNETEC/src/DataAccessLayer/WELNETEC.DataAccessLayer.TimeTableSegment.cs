/*
 * Describes one time-of-day segment of a timetable for a node and a day type as a start minute
 * after midnight and a length in minutes, with a level, and turns these into clock times for the
 * current day. Properties and Refresh follow the base-class pattern of the other entities, with
 * the node and day type each kept as a key plus a cached object. The extension class queries a
 * segment table for the segments of a node and day type, or for those covering the current local
 * minute.
 */
using System.Linq;
using System;

namespace WELNETEC.DataAccessLayer
{
	using System;
	using System.Linq;
	using System.Runtime.Serialization;
	using NeoLinq;
	using Solrovia.Unison.Abstractions.Interfaces;

	/// <summary>
	/// Only DataMember properties are serialized, so StartTime, StopTime and the DayType and Node
	/// objects are not part of the contract.
	/// </summary>
	[DataContract]
	public class TimeTableSegment : WelnetecEntity, ITimeTableSegment
	{
		#region Private Properties

		private long _createVersion;
		private int _dayType_fk;
		private bool _isDeleted;
		private int _length;
		private int _level;
		private int _node_fk;
		private int _pk;
		/// <summary>
		/// Minutes after local midnight: StartTime adds it to DateTime.Today, and GetActiveSegments
		/// compares it with hour*60+minute.
		/// </summary>
		private int _startMinute;
		private long _version;
		
		private DayType _dayTypeRef;
		private Node _nodeRef;
		#endregion

		/// <summary>
		/// Always based on today's date. Example: StartMinute 450 gives 07:30 today.
		/// </summary>
		public DateTime StartTime
		{
			get { return DateTime.Today.AddMinutes(StartMinute); }
		}

		/// <summary>
		/// Start plus Length minutes. Example: StartMinute 450 and Length 90 give 09:00. If
		/// StartMinute + Length exceeds 1440, the result falls on tomorrow's date.
		/// </summary>
		public DateTime StopTime
		{
			get { return StartTime.AddMinutes(Length); }
		}

		#region IWelnetecEntity Implementation

		protected override Int32 EntityId
		{
			get
			{
                return Pk;
			}
			set
			{
                Pk = value;
			}
		}

		/// <summary>
		/// Replaces each property with the fresh value when NeoCompare.Compare of current and
		/// original returns true; with bAutoSyncOnly set, only CreateVersion, Pk and Version are
		/// considered.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, Boolean bAutoSyncOnly = false)
		{
			var original_ = (TimeTableSegment)originalEntity;
			var fresh_ = (TimeTableSegment)freshEntity;

            if (NeoCompare.Compare<Int64>(CreateVersion, original_.CreateVersion))
                CreateVersion = fresh_.CreateVersion;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(DayType_fk, original_.DayType_fk))
                DayType_fk = fresh_.DayType_fk;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Boolean>(IsDeleted, original_.IsDeleted))
                IsDeleted = fresh_.IsDeleted;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(Length, original_.Length))
                Length = fresh_.Length;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(Level, original_.Level))
                Level = fresh_.Level;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(Node_fk, original_.Node_fk))
                Node_fk = fresh_.Node_fk;
            if (NeoCompare.Compare<Int32>(Pk, original_.Pk))
                Pk = fresh_.Pk;
            if ( !bAutoSyncOnly && NeoCompare.Compare<Int32>(StartMinute, original_.StartMinute))
                StartMinute = fresh_.StartMinute;
            if (NeoCompare.Compare<Int64>(Version, original_.Version))
                Version = fresh_.Version;
		}
		#endregion

		#region Public Properties

		[DataMember]
		public long CreateVersion
		{
			get { return _createVersion; }
			private set { SetProperty<Int64>(ref _createVersion, value); }
		}
		
		[DataMember]
		public int DayType_fk
		{
			get { return GetForeignKey<DayType>(ref _dayType_fk, _dayTypeRef); }
			set { SetForeignKey<DayType>(ref _dayType_fk, value, ref _dayTypeRef); }
		}
		
		[DataMember]
		public bool IsDeleted
		{
			get { return _isDeleted; }
			private set { SetProperty<Boolean>(ref _isDeleted, value); }
		}
		
		[DataMember]
		public int Length
		{
			get { return _length; }
			set { SetProperty<Int32>(ref _length, value); }
		}
		
		[DataMember]
		public int Level
		{
			get { return _level; }
			set { SetProperty<Int32>(ref _level, value); }
		}
		
		[DataMember]
		public int Node_fk
		{
			get { return GetForeignKey<Node>(ref _node_fk, _nodeRef); }
			set { SetForeignKey<Node>(ref _node_fk, value, ref _nodeRef); }
		}
		
		[DataMember]
		public int Pk
		{
			get { return _pk; }
			private set { SetProperty<Int32>(ref _pk, value); }
		}
		
		[DataMember]
		public int StartMinute
		{
			get { return _startMinute; }
			set { SetProperty<Int32>(ref _startMinute, value); }
		}
		
		[DataMember]
		public long Version
		{
			get { return _version; }
			private set { SetProperty<Int64>(ref _version, value); }
		}
		

		public DayType DayType
		{
			get { return GetReference<DayType>(ref _dayTypeRef, _dayType_fk); }
			set { SetReference<DayType>(ref _dayTypeRef, value, ref _dayType_fk); }
		}
		
		public Node Node
		{
			get { return GetReference<Node>(ref _nodeRef, _node_fk); }
			set { SetReference<Node>(ref _nodeRef, value, ref _node_fk); }
		}
		#endregion
	} 
	

	/// <summary>
	/// Query helpers over a DatastoreTable of segments; each returns a composable query, or the
	/// first match in the case of GetActiveSegment.
	/// </summary>
	public static class TimeTableSgmentTableExtensions
	{
		/// <summary>
		/// Filters by node, day type and IsDeleted, with no time condition and no ordering.
		/// </summary>
		public static IQueryable<TimeTableSegment> GetSegments(this DatastoreTable<TimeTableSegment> pTable, DayType pDayType, Node pNode)
		{
			return (from tts in pTable where tts.Node == pNode && tts.DayType == pDayType && !tts.IsDeleted select tts);
		}

		/// <summary>
		/// Takes the current UTC time and converts it to local time, then matches segments of the
		/// day type whatever their node.
		/// </summary>
		public static IQueryable<TimeTableSegment> GetActiveSegments(this DatastoreTable<TimeTableSegment> pTable, DayType pDayType)
		{
			var now = DateTime.UtcNow;
			now = TimeZone.CurrentTimeZone.ToLocalTime(now);

			// Seconds are dropped. Example: 14:37:50 gives 14*60+37 = 877.
			var nowMinutes = now.Hour*60 + now.Minute;

			// Half-open interval: a segment is active when StartMinute <= nowMinutes < StartMinute
			// + Length. Example: StartMinute 870 and Length 7 match 870 to 876, but not 877.
			// Because nowMinutes is at most 1439, a segment running past midnight matches only
			// before midnight.
			return (from tts in pTable 
                    where tts.DayType == pDayType
						&& tts.StartMinute <= nowMinutes 
						&& tts.StartMinute + tts.Length > nowMinutes
						&& !tts.IsDeleted
                    select tts);
		}

		/// <summary>
		/// Adds the node filter to GetActiveSegments and returns the first match, or null when none
		/// is active. No ordering is applied, so when segments overlap the one returned depends on
		/// the table's order.
		/// </summary>
		public static TimeTableSegment GetActiveSegment(this DatastoreTable<TimeTableSegment> pTable, DayType pDayType, Node pNode)
		{
			return (from tts in pTable.GetActiveSegments(pDayType) where tts.Node == pNode select tts).FirstOrDefault();
		}
	}
}
