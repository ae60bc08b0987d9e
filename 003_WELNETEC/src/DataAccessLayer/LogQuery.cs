/*
 * Holds one saved log search: a date range, an interval setting, a source type and name, an XML
 * payload, a name, optional folder and segmentation profile links, and version counters. Each
 * value is written through the base class's helpers. The two AsLocalTime properties convert
 * between local time and the stored values, with DateFrom and DateUntil kept in UTC. The min and
 * max sentinels pass through both properties unchanged. Refresh merges a freshly loaded copy field
 * by field. Folder and SegmentationProfile resolve the nullable keys into objects.
 */
using WELNETEC.Support;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Support;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Query to be used to search for Events in the Log
	/// </summary>
	[DataContract]
	public class LogQuery : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IFolderObject, ISegmentedObject, INamedObject, IContextEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.INamedEntity, Solrovia.Unison.Abstractions.Interfaces.ILogQuery
	{
		private long _createVersion;
		private DateTime _dateFrom;
		private DateTime _dateUntil;
		/// <summary>
		/// Nullable keys: null means the query has no folder, or uses no segmentation profile.
		/// </summary>
		private int? _folder_fk;
		private int _intervalDays;
		private IntervalType _intervalType;
		private bool _isDeleted;
		private int _pk;
		private int? _segmentationProfile_fk;
		private LogQuerySourceType _sourceType;
		private long _version;
		private Guid _viewID;
		private Folder _folderRef;
		private SegmentationProfile _segmentationProfileRef;
		/// <summary>
		/// Name, SourceName and XmlData start as empty strings, so a new query reads non-null
		/// values for them until a caller assigns null.
		/// </summary>
		private string _name = string.Empty;
		private string _sourceName = string.Empty;
		private string _xmlData = string.Empty;

		/// <summary>
		/// Gets the date to begin the query. If the date is MinDateTime, the date is returned as is. Otherwise, the
		/// date is converted to local time
		/// </summary>
		public DateTime DateFromAsLocalTimeOrMin
		{
			get
			{
				// Tools.MinDateTime is matched by exact equality and returned unconverted. In any
				// zone with a nonzero offset, a shifted sentinel would no longer equal
				// Tools.MinDateTime. Otherwise the value is converted, so 08:00 UTC on a UTC+2
				// machine reads as 10:00. ToLocalTime treats an Unspecified kind as UTC.
				return DateFrom == Tools.MinDateTime ? DateFrom : DateFrom.ToLocalTime();
			}
			set
			{
				// Mirrors the getter, so 10:00 local on UTC+2 is stored as 08:00 UTC.
				// ToUniversalTime treats an Unspecified kind as local and leaves a Utc kind
				// unchanged, so a value already in UTC is not shifted twice.
				DateFrom = value == Tools.MinDateTime ? value : value.ToUniversalTime();
			}
		}

		/// <summary>
		/// Gets the date to end the query. If the date is MaxDateTime, the date is returned as is. Otherwise, the
		/// date is converted to local time
		/// </summary>
		public DateTime DateUntilAsLocalTimeOrMax
		{
			get
			{
				// Same scheme as DateFromAsLocalTimeOrMin, with Tools.MaxDateTime as the sentinel.
				// That sentinel survives a read-then-write round trip unshifted, while every other
				// value converts between UTC and local time.
				return DateUntil == Tools.MaxDateTime ? DateUntil : DateUntil.ToLocalTime();
			}
			set
			{
				DateUntil = value == Tools.MaxDateTime ? value : value.ToUniversalTime();
			}
		}

		protected override int EntityId
		{
			get { return _pk; }
			// Writes through the private Pk setter so that id changes raise notifications through
			// SetProperty.
			set { Pk = value; }
		}

		/// <summary>
		/// A field takes the fresh value only when NeoCompare.Compare of its current and original
		/// values returns true. With bAutoSyncOnly set, only CreateVersion, Pk and Version are
		/// considered, and the dates, name, source, XML and links keep their local values.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			LogQuery original = (LogQuery)originalEntity;
			LogQuery fresh = (LogQuery)freshEntity;

			if (NeoCompare.Compare<long>(CreateVersion, original.CreateVersion))
			{
				CreateVersion = fresh.CreateVersion;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<DateTime>(DateFrom, original.DateFrom))
			{
				DateFrom = fresh.DateFrom;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<DateTime>(DateUntil, original.DateUntil))
			{
				DateUntil = fresh.DateUntil;
			}
			// Nullable keys and strings go through the non-generic Compare overload, while value
			// types name their type argument.
			if (!bAutoSyncOnly && NeoCompare.Compare(Folder_fk, original.Folder_fk))
			{
				Folder_fk = fresh.Folder_fk;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(IntervalDays, original.IntervalDays))
			{
				IntervalDays = fresh.IntervalDays;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<IntervalType>(IntervalType, original.IntervalType))
			{
				IntervalType = fresh.IntervalType;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<bool>(IsDeleted, original.IsDeleted))
			{
				IsDeleted = fresh.IsDeleted;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare(Name, original.Name))
			{
				Name = fresh.Name;
			}
			if (NeoCompare.Compare<int>(Pk, original.Pk))
			{
				Pk = fresh.Pk;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare(SegmentationProfile_fk, original.SegmentationProfile_fk))
			{
				SegmentationProfile_fk = fresh.SegmentationProfile_fk;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare(SourceName, original.SourceName))
			{
				SourceName = fresh.SourceName;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<LogQuerySourceType>(SourceType, original.SourceType))
			{
				SourceType = fresh.SourceType;
			}
			if (NeoCompare.Compare<long>(Version, original.Version))
			{
				Version = fresh.Version;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<Guid>(ViewID, original.ViewID))
			{
				ViewID = fresh.ViewID;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare(XmlData, original.XmlData))
			{
				XmlData = fresh.XmlData;
			}
		}

		/// <summary>
		/// Only [DataMember] members are serialized. The Folder and SegmentationProfile objects are
		/// not, so a serialized query carries only their keys, which may be null.
		/// </summary>
		[DataMember]
		public long CreateVersion
		{
			get { return _createVersion; }
			private set { base.SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
		}

		[DataMember]
		public DateTime DateFrom
		{
			get { return _dateFrom; }
			set { base.SetProperty<DateTime>(ref _dateFrom, value, "DateFrom"); }
		}

		[DataMember]
		public DateTime DateUntil
		{
			get { return _dateUntil; }
			set { base.SetProperty<DateTime>(ref _dateUntil, value, "DateUntil"); }
		}

		[DataMember]
		public int? Folder_fk
		{
			// Key and cached reference are passed by ref together, so the base helper may update
			// either one. Assigning null clears the link to a folder.
			get { return base.GetForeignKey<Folder>(ref _folder_fk, _folderRef); }
			set { base.SetForeignKey<Folder>(ref _folder_fk, value, ref _folderRef, "Folder_fk"); }
		}

		[DataMember]
		public int IntervalDays
		{
			get { return _intervalDays; }
			set { base.SetProperty<int>(ref _intervalDays, value, "IntervalDays"); }
		}

		[DataMember]
		public IntervalType IntervalType
		{
			get { return _intervalType; }
			set { base.SetProperty<IntervalType>(ref _intervalType, value, "IntervalType"); }
		}

		[DataMember]
		public bool IsDeleted
		{
			get { return _isDeleted; }
			private set { base.SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
		}

		[DataMember]
		public string Name
		{
			get { return _name; }
			set { base.SetProperty<string>(ref _name, value, "Name"); }
		}

		[DataMember]
		public int Pk
		{
			get { return _pk; }
			private set { base.SetProperty<int>(ref _pk, value, "Pk"); }
		}

		[DataMember]
		public int? SegmentationProfile_fk
		{
			get { return base.GetForeignKey<SegmentationProfile>(ref _segmentationProfile_fk, _segmentationProfileRef); }
			set { base.SetForeignKey<SegmentationProfile>(ref _segmentationProfile_fk, value, ref _segmentationProfileRef, "SegmentationProfile_fk"); }
		}

		[DataMember]
		public string SourceName
		{
			get { return _sourceName; }
			set { base.SetProperty<string>(ref _sourceName, value, "SourceName"); }
		}

		[DataMember]
		public LogQuerySourceType SourceType
		{
			get { return _sourceType; }
			set { base.SetProperty<LogQuerySourceType>(ref _sourceType, value, "SourceType"); }
		}

		[DataMember]
		public long Version
		{
			get { return _version; }
			private set { base.SetProperty<long>(ref _version, value, "Version"); }
		}

		[DataMember]
		public Guid ViewID
		{
			get { return _viewID; }
			set { base.SetProperty<Guid>(ref _viewID, value, "ViewID"); }
		}

		[DataMember]
		public string XmlData
		{
			get { return _xmlData; }
			set { base.SetProperty<string>(ref _xmlData, value, "XmlData"); }
		}

		/// <summary>
		/// Resolved through the base class from the cached reference or the nullable key. A null
		/// key means the query has no such link.
		/// </summary>
		public Folder Folder
		{
			get { return base.GetReference<Folder>(ref _folderRef, _folder_fk); }
			set { base.SetReference<Folder>(ref _folderRef, value, ref _folder_fk, "Folder"); }
		}

		public SegmentationProfile SegmentationProfile
		{
			get { return base.GetReference<SegmentationProfile>(ref _segmentationProfileRef, _segmentationProfile_fk); }
			set { base.SetReference<SegmentationProfile>(ref _segmentationProfileRef, value, ref _segmentationProfile_fk, "SegmentationProfile"); }
		}
	}
}
