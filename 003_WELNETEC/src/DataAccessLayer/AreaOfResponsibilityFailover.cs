using System.ComponentModel;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Xml.Serialization;
using System.Linq;
using System.Linq.Expressions;
using System;
using System.Data.Linq;
using System.Runtime.Serialization;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
	[DataContract()]
	public partial class AreaOfResponsibilityFailover : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.IAreaOfResponsibilityFailover
	{
		#region Private Fields

		/// <summary>
		/// field to hold column value or loaded from other table if original value set to default.
		/// </summary>
		private int _areaOfResponsibility_fk;

		/// <summary>
		/// Backing Store for CreateVersion property
		/// </summary>
		private long _createVersion;

		/// <summary>
		/// field to hold column value or loaded from other table if original value set to default.
		/// </summary>
		private int? _hostMachine_fk;

		/// <summary>
		/// Backing Store for IsDeleted property
		/// </summary>
		private bool _isDeleted;

		/// <summary>
		/// field to hold column value or loaded from other table if original value set to default.
		/// </summary>
		private int? _operatorGroup_fk;

		/// <summary>
		/// Backing Store for Pk property
		/// </summary>
		private int _pk;

		/// <summary>
		/// Backing Store for Priority property
		/// </summary>
		private int _priority;

		/// <summary>
		/// Backing Store for Version property
		/// </summary>
		private long _version;

		/// <summary>
		/// Cached related entities; each pairs with its foreign key field and is kept consistent
		/// only through the key and reference properties.
		/// </summary>
		private AreaOfResponsibility _areaOfResponsibilityRef;

		private HostMachine _hostMachineRef;

		private OperatorGroup _operatorGroupRef;

		#endregion Private Fields

		#region Public Properties

		/// <summary>
		/// Foreign Key (EntityRef.FieldMember) to [AreaOfResponsibility.Pk]
		/// </summary>
		[DataMember()]
		public int AreaOfResponsibility_fk
		{
			get
			{
				// When a reference is loaded, the key is taken from it, so an AreaOfResponsibility
				// set by object before saving still reports its key.
				return GetForeignKey(ref _areaOfResponsibility_fk, _areaOfResponsibilityRef);
			}
			set
			{
				SetForeignKey(ref _areaOfResponsibility_fk, value, ref _areaOfResponsibilityRef);
			}
		}

		[DataMember()]
		public long CreateVersion
		{
			get
			{
				return _createVersion;
			}
			private set
			{
				SetProperty(ref _createVersion, value);
			}
		}

		/// <summary>
		/// Foreign Key (EntityRef.FieldMember) to [HostMachine.Pk]
		/// </summary>
		[DataMember()]
		public int? HostMachine_fk
		{
			get
			{
				return GetForeignKey(ref _hostMachine_fk, _hostMachineRef);
			}
			set
			{
				SetForeignKey(ref _hostMachine_fk, value, ref _hostMachineRef);
			}
		}

		[DataMember()]
		public bool IsDeleted
		{
			get
			{
				return _isDeleted;
			}
			private set
			{
				SetProperty(ref _isDeleted, value);
			}
		}

		/// <summary>
		/// Foreign Key (EntityRef.FieldMember) to [OperatorGroup.Pk]
		/// </summary>
		[DataMember()]
		public int? OperatorGroup_fk
		{
			get
			{
				return GetForeignKey(ref _operatorGroup_fk, _operatorGroupRef);
			}
			set
			{
				SetForeignKey(ref _operatorGroup_fk, value, ref _operatorGroupRef);
			}
		}

		[DataMember()]
		public int Pk
		{
			get
			{
				return _pk;
			}
			private set
			{
				SetProperty(ref _pk, value);
			}
		}

		/// <summary>
		/// Orders failover targets; the value is stored as given and no range is enforced here.
		/// </summary>
		[DataMember()]
		public int Priority
		{
			get
			{
				return _priority;
			}
			set
			{
				SetProperty(ref _priority, value);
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

		public AreaOfResponsibility AreaOfResponsibility
		{
			get
			{
				return GetReference<AreaOfResponsibility>(ref _areaOfResponsibilityRef, _areaOfResponsibility_fk);
			}
			set
			{
				SetReference<AreaOfResponsibility>(ref _areaOfResponsibilityRef, value, ref _areaOfResponsibility_fk);
			}
		}

		public HostMachine HostMachine
		{
			get
			{
				return GetReference<HostMachine>(ref _hostMachineRef, _hostMachine_fk);
			}
			set
			{
				SetReference<HostMachine>(ref _hostMachineRef, value, ref _hostMachine_fk);
			}
		}

		public OperatorGroup OperatorGroup
		{
			get
			{
				return GetReference<OperatorGroup>(ref _operatorGroupRef, _operatorGroup_fk);
			}
			set
			{
				SetReference<OperatorGroup>(ref _operatorGroupRef, value, ref _operatorGroup_fk);
			}
		}

		#endregion Public Properties

		public override string ToString()
		{
			// The target shown is the host machine when set, otherwise the operator group, and
			// "???" stands in for any missing link so this never throws.
			return $"{AreaOfResponsibility?.Node?.Name ?? "???"} : {HostMachine?.Node?.Name ?? OperatorGroup?.Node?.Name ?? "???"}";
		}

		#region Partial Methods

		protected override int EntityId
		{
			get { return _pk; }
			set { Pk = value; }
		}

		/// <summary>
		/// Refreshes from the database field by field, taking the fresh value only where NeoCompare
		/// reports a match against original. In auto-sync mode only CreateVersion, Pk and Version
		/// change, so local edits to Priority or the target keys survive.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			AreaOfResponsibilityFailover original = (AreaOfResponsibilityFailover)originalEntity;
			AreaOfResponsibilityFailover fresh = (AreaOfResponsibilityFailover)freshEntity;

			if (!bAutoSyncOnly && NeoCompare.Compare(AreaOfResponsibility_fk, original.AreaOfResponsibility_fk))
				AreaOfResponsibility_fk = fresh.AreaOfResponsibility_fk;

			if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
				CreateVersion = fresh.CreateVersion;

			if (!bAutoSyncOnly && NeoCompare.Compare(HostMachine_fk, original.HostMachine_fk))
				HostMachine_fk = fresh.HostMachine_fk;

			if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
				IsDeleted = fresh.IsDeleted;

			if (!bAutoSyncOnly && NeoCompare.Compare(OperatorGroup_fk, original.OperatorGroup_fk))
				OperatorGroup_fk = fresh.OperatorGroup_fk;

			if (NeoCompare.Compare(Pk, original.Pk))
				Pk = fresh.Pk;

			if (!bAutoSyncOnly && NeoCompare.Compare(Priority, original.Priority))
				Priority = fresh.Priority;

			if (NeoCompare.Compare(Version, original.Version))
				Version = fresh.Version;
		}

		#endregion Partial Methods
	}
}
