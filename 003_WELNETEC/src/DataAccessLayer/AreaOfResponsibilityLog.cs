/*
 * Holds one log record about an area of responsibility as flat values: the area's name and key,
 * the source and target machine and operator as name/key pairs, a target subscriber key, the log
 * date and the log type. None of the keys has a navigation reference, so nothing here looks up a
 * name from its key or keeps the two in step. Name is readable on the class but can only be
 * written through the INamedEntity interface. IDatastoreEntity's IsDeleted and CreateVersion are
 * answered with constants rather than stored columns. Refresh merges a reloaded copy into this
 * instance field by field, and LogDateLocal converts the stored LogDate to and from local time.
 */
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace WELNETEC.DataAccessLayer
{
	[DataContract()]
	public partial class AreaOfResponsibilityLog : WelnetecEntity, INamedObject, NeoLinq.IContextEntity, INotifyPropertyChanging, INotifyPropertyChanged, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.INamedEntity, Solrovia.Unison.Abstractions.Interfaces.IAreaOfResponsibilityLog
	{
		#region Private Fields

		/// <summary>
		/// Backing Store for AreaOfResponsibilityName property
		/// </summary>
		private string _areaOfResponsibilityName = string.Empty;

		/// <summary>
		/// Backing Store for AreaOfResponsibilityPK property
		/// </summary>
		private int _areaOfResponsibilityPK;

		/// <summary>
		/// Backing Store for LogDate property
		/// </summary>
		private DateTime _logDate;

		/// <summary>
		/// Backing Store for LogType property
		/// </summary>
		private AreaOfResponsibilityLogType _logType;

		/// <summary>
		/// Backing Store for Pk property
		/// </summary>
		private int _pk;

		/// <summary>
		/// Backing Store for SourceMachineName property
		/// </summary>
		private string _sourceMachineName = string.Empty;

		/// <summary>
		/// Backing Store for SourceMachinePK property
		/// </summary>
		private int _sourceMachinePK;

		/// <summary>
		/// Backing Store for SourceOperatorName property
		/// </summary>
		private string _sourceOperatorName = string.Empty;

		/// <summary>
		/// Backing Store for SourceOperatorPK property
		/// </summary>
		private int _sourceOperatorPK;

		/// <summary>
		/// Backing Store for TargetMachineName property
		/// </summary>
		private string _targetMachineName = string.Empty;

		/// <summary>
		/// Backing Store for TargetMachinePK property
		/// </summary>
		private int _targetMachinePK;

		/// <summary>
		/// Backing Store for TargetOperatorName property
		/// </summary>
		private string _targetOperatorName = string.Empty;

		/// <summary>
		/// Backing Store for TargetOperatorPK property
		/// </summary>
		private int _targetOperatorPK;

		/// <summary>
		/// Backing Store for TargetSubscriberPK property
		/// </summary>
		private int _targetSubscriberPK;

		/// <summary>
		/// Backing Store for Version property
		/// </summary>
		private long _version;

		#endregion Private Fields

		#region Public Properties

		/// <summary>
		/// Name and INamedEntity.Name both read this value; its backing field starts as
		/// string.Empty, so a new record reports an empty name rather than null.
		/// </summary>
		[DataMember()]
		public string AreaOfResponsibilityName
		{
			get
			{
				return _areaOfResponsibilityName;
			}
			set
			{
				SetProperty(ref _areaOfResponsibilityName, value);
			}
		}

		/// <summary>
		/// Name maps to the area of responsibility name; it is changed through
		/// AreaOfResponsibilityName.
		/// </summary>
		public string Name
		{
			get { return AreaOfResponsibilityName; }
			// Assigning through the class throws NotSupportedException; callers must set
			// AreaOfResponsibilityName, or assign through an INamedEntity reference, whose
			// explicit Name below writes the same field.
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// A plain int with no reference object behind it, stored next to AreaOfResponsibilityName;
		/// changing one does not update the other.
		/// </summary>
		[DataMember()]
		public int AreaOfResponsibilityPK
		{
			get
			{
				return _areaOfResponsibilityPK;
			}
			set
			{
				SetProperty(ref _areaOfResponsibilityPK, value);
			}
		}

		/// <summary>
		/// LogDateLocal adds a local-time view of this value by calling ToLocalTime on read and
		/// ToUniversalTime on write.
		/// </summary>
		[DataMember()]
		public DateTime LogDate
		{
			get
			{
				return _logDate;
			}
			set
			{
				SetProperty(ref _logDate, value);
			}
		}

		[DataMember()]
		public AreaOfResponsibilityLogType LogType
		{
			get
			{
				return _logType;
			}
			set
			{
				SetProperty(ref _logType, value);
			}
		}

		[DataMember()]
		public int Pk
		{
			get
			{
				return _pk;
			}
			// Within this class the private setter is reached only through the EntityId setter and
			// through Refresh.
			private set
			{
				SetProperty(ref _pk, value);
			}
		}

		[DataMember()]
		public string SourceMachineName
		{
			get
			{
				return _sourceMachineName;
			}
			set
			{
				SetProperty(ref _sourceMachineName, value);
			}
		}

		[DataMember()]
		public int SourceMachinePK
		{
			get
			{
				return _sourceMachinePK;
			}
			set
			{
				SetProperty(ref _sourceMachinePK, value);
			}
		}

		[DataMember()]
		public string SourceOperatorName
		{
			get
			{
				return _sourceOperatorName;
			}
			set
			{
				SetProperty(ref _sourceOperatorName, value);
			}
		}

		[DataMember()]
		public int SourceOperatorPK
		{
			get
			{
				return _sourceOperatorPK;
			}
			set
			{
				SetProperty(ref _sourceOperatorPK, value);
			}
		}

		[DataMember()]
		public string TargetMachineName
		{
			get
			{
				return _targetMachineName;
			}
			set
			{
				SetProperty(ref _targetMachineName, value);
			}
		}

		[DataMember()]
		public int TargetMachinePK
		{
			get
			{
				return _targetMachinePK;
			}
			set
			{
				SetProperty(ref _targetMachinePK, value);
			}
		}

		[DataMember()]
		public string TargetOperatorName
		{
			get
			{
				return _targetOperatorName;
			}
			set
			{
				SetProperty(ref _targetOperatorName, value);
			}
		}

		[DataMember()]
		public int TargetOperatorPK
		{
			get
			{
				return _targetOperatorPK;
			}
			set
			{
				SetProperty(ref _targetOperatorPK, value);
			}
		}

		/// <summary>
		/// Unlike the machine and operator keys, this one has no matching name property.
		/// </summary>
		[DataMember()]
		public int TargetSubscriberPK
		{
			get
			{
				return _targetSubscriberPK;
			}
			set
			{
				SetProperty(ref _targetSubscriberPK, value);
			}
		}

		[DataMember()]
		public long Version
		{
			get
			{
				return _version;
			}
			private set
			{
				SetProperty(ref _version, value);
			}
		}

		#endregion Public Properties

		#region Partial Methods

		/// <summary>
		/// Maps the base class's id onto Pk. The getter reads _pk directly, while the setter goes
		/// through Pk so that SetProperty runs.
		/// </summary>
		protected override int EntityId
		{
			get { return _pk; }
			set { Pk = value; }
		}

		/// <summary>
		/// Both arguments are cast to AreaOfResponsibilityLog, so passing another entity type
		/// throws InvalidCastException. A property takes the fresh value only when
		/// NeoCompare.Compare of its current value and the original's value returns true. When
		/// bAutoSyncOnly is true, only Pk and Version are considered, and every other field keeps
		/// its current value.
		/// </summary>
		protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			AreaOfResponsibilityLog original = (AreaOfResponsibilityLog)originalEntity;
			AreaOfResponsibilityLog fresh = (AreaOfResponsibilityLog)freshEntity;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(AreaOfResponsibilityName, original.AreaOfResponsibilityName))
				AreaOfResponsibilityName = fresh.AreaOfResponsibilityName;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(AreaOfResponsibilityPK, original.AreaOfResponsibilityPK))
				AreaOfResponsibilityPK = fresh.AreaOfResponsibilityPK;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(LogDate, original.LogDate))
				LogDate = fresh.LogDate;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(LogType, original.LogType))
				LogType = fresh.LogType;

			// Pk and Version are not gated by bAutoSyncOnly, so they are considered on every call.
			if (NeoLinq.NeoCompare.Compare(Pk, original.Pk))
				Pk = fresh.Pk;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(SourceMachineName, original.SourceMachineName))
				SourceMachineName = fresh.SourceMachineName;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(SourceMachinePK, original.SourceMachinePK))
				SourceMachinePK = fresh.SourceMachinePK;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(SourceOperatorName, original.SourceOperatorName))
				SourceOperatorName = fresh.SourceOperatorName;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(SourceOperatorPK, original.SourceOperatorPK))
				SourceOperatorPK = fresh.SourceOperatorPK;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(TargetMachineName, original.TargetMachineName))
				TargetMachineName = fresh.TargetMachineName;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(TargetMachinePK, original.TargetMachinePK))
				TargetMachinePK = fresh.TargetMachinePK;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(TargetOperatorName, original.TargetOperatorName))
				TargetOperatorName = fresh.TargetOperatorName;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(TargetOperatorPK, original.TargetOperatorPK))
				TargetOperatorPK = fresh.TargetOperatorPK;

			if (!bAutoSyncOnly && NeoLinq.NeoCompare.Compare(TargetSubscriberPK, original.TargetSubscriberPK))
				TargetSubscriberPK = fresh.TargetSubscriberPK;

			if (NeoLinq.NeoCompare.Compare(Version, original.Version))
				Version = fresh.Version;
		}

		/// <summary>
		/// The explicit interface implementation reads and writes AreaOfResponsibilityName.
		/// Renaming through INamedEntity therefore works, while the public Name setter throws.
		/// </summary>
		string Solrovia.Unison.Abstractions.Interfaces.INamedEntity.Name
		{
			get
			{
				return AreaOfResponsibilityName;
			}
			set
			{
				AreaOfResponsibilityName = value;
			}
		}

		/// <summary>
		/// Log records have no deleted flag or create version column, so IDatastoreEntity always
		/// sees false and 0.
		/// </summary>
		bool Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity.IsDeleted => false;

		long Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity.CreateVersion => 0;

		/// <summary>
		/// For example, in a UTC+2 zone a stored LogDate of 10:00 reads back as 12:00, and
		/// assigning 12:00 local time stores 10:00.
		/// </summary>
		public DateTime LogDateLocal
		{
			get
			{
				// The sentinel is returned as stored rather than shifted by the local offset, so
				// callers can still compare the result against Support.Tools.MinDateTime.
				if (LogDate == Support.Tools.MinDateTime)
					return LogDate; // Don't convert MinDate
				return LogDate.ToLocalTime();
			}
			set
			{
				// Writing the sentinel stores it unchanged, so a round trip through LogDateLocal
				// keeps it equal to Support.Tools.MinDateTime.
				if (value == Support.Tools.MinDateTime)
					LogDate = value; // Don't convert MinDate
				else
					LogDate = value.ToUniversalTime();
			}
		}

		#endregion Partial Methods
	}
}
