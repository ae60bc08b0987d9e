/*
 * Represents the link between an operator group and an area of responsibility, carrying per-link
 * availability, default state and transfer permissions. Each of the two parent links pairs a key
 * field with a reference field, and both the _fk property and the navigation property pass that
 * pair to the same base helpers. Refresh copies values from a freshly loaded copy column by
 * column. Pk, CreateVersion, IsDeleted and Version have private setters, so outside code changes
 * them only through EntityId or Refresh.
 */
using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Only DataMember properties are serialized, so the AreaOfResponsibility and OperatorGroup
	/// objects are left out and only their keys travel.
	/// </summary>
	[DataContract()]
	public class OperatorGroupAreaOfResponsibility : WelnetecEntity, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged, Solrovia.Unison.Abstractions.Interfaces.IOperatorGroupAreaOfResponsibility
	{
		private int _areaOfResponsibility_fk;
		private Solrovia.Unison.Abstractions.Enums.AreaOfResponsibilityAvailability _availability;
		private long _createVersion;
		private Solrovia.Unison.Abstractions.Enums.AreaOfResponsibilityState _defaultState;
		private bool _isDeleted;
		private int _operatorGroup_fk;
		private int _pk;
		private Solrovia.Unison.Abstractions.Enums.AreaOfResponsibilityTransferPermissions _transferPermissions;
		private long _version;
		private AreaOfResponsibility _areaOfResponsibilityRef;
		private OperatorGroup _operatorGroupRef;
        /// <summary>
        /// Reads the raw key field but writes through Pk, so key changes take the same SetProperty
        /// path as other columns.
        /// </summary>
        protected override int EntityId
        {
            get
            {
                return this._pk;
            }
            set
            {
                this.Pk = value;
            }
        }

        /// <summary>
        /// Overwrites each column with fresh's value only when NeoCompare.Compare of the current
        /// value and original's value returns true. With bAutoSyncOnly set, only CreateVersion, Pk
        /// and Version are considered.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            var original = (OperatorGroupAreaOfResponsibility)originalEntity;
            var fresh = (OperatorGroupAreaOfResponsibility)freshEntity;
            // The two foreign keys, Availability, DefaultState, IsDeleted and TransferPermissions
            // are all skipped under bAutoSyncOnly.
            if (!bAutoSyncOnly && NeoCompare.Compare(AreaOfResponsibility_fk, original.AreaOfResponsibility_fk))
            {
                AreaOfResponsibility_fk = fresh.AreaOfResponsibility_fk;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(Availability, original.Availability))
            {
                Availability = fresh.Availability;
            }

            if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
            {
                CreateVersion = fresh.CreateVersion;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(DefaultState, original.DefaultState))
            {
                DefaultState = fresh.DefaultState;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
            {
                IsDeleted = fresh.IsDeleted;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(OperatorGroup_fk, original.OperatorGroup_fk))
            {
                OperatorGroup_fk = fresh.OperatorGroup_fk;
            }

            if (NeoCompare.Compare(Pk, original.Pk))
            {
                Pk = fresh.Pk;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(TransferPermissions, original.TransferPermissions))
            {
                TransferPermissions = fresh.TransferPermissions;
            }

            if (NeoCompare.Compare(Version, original.Version))
            {
                Version = fresh.Version;
            }
        }

        /// <summary>
        /// Sets nothing, so Availability, DefaultState and TransferPermissions start at their
        /// enums' zero values and both keys start at 0 until assigned.
        /// </summary>
        public OperatorGroupAreaOfResponsibility()
        {
        }
		
		[DataMember()]
		public int AreaOfResponsibility_fk
		{
			get
			{
                // Hands both the key field and the reference field to the base helper, so the
                // result may come from the reference rather than from the raw key.
                return GetForeignKey<AreaOfResponsibility>(ref _areaOfResponsibility_fk, _areaOfResponsibilityRef);
			}
			set
			{
				SetForeignKey(ref _areaOfResponsibility_fk, value, ref _areaOfResponsibilityRef, "AreaOfResponsibility_fk");
			}
		}
		
		[DataMember()]
		public Solrovia.Unison.Abstractions.Enums.AreaOfResponsibilityAvailability Availability
		{
			get
			{
				return this._availability;
			}
			set
			{
				this.SetProperty(ref _availability, value, "Availability");
			}
		}
		
		[DataMember()]
		public long CreateVersion
		{
			get
			{
				return this._createVersion;
			}
			private set
			{
				this.SetProperty(ref _createVersion, value, "CreateVersion");
			}
		}
		
		[DataMember()]
		public Solrovia.Unison.Abstractions.Enums.AreaOfResponsibilityState DefaultState
		{
			get
			{
				return this._defaultState;
			}
			set
			{
				this.SetProperty(ref _defaultState, value, "DefaultState");
			}
		}
		
		[DataMember()]
		public bool IsDeleted
		{
			get
			{
				return this._isDeleted;
			}
			private set
			{
				this.SetProperty(ref _isDeleted, value, "IsDeleted");
			}
		}

		[DataMember()]
		public int OperatorGroup_fk
		{
			get
			{
                return GetForeignKey<OperatorGroup>(ref _operatorGroup_fk, _operatorGroupRef);
			}
			set
			{
				SetForeignKey(ref _operatorGroup_fk, value, ref _operatorGroupRef, "OperatorGroup_fk");
			}
		}
		
		[DataMember()]
		public int Pk
		{
			get
			{
				return this._pk;
			}
			private set
			{
				this.SetProperty(ref _pk, value, "Pk");
			}
		}
		
		[DataMember()]
		public Solrovia.Unison.Abstractions.Enums.AreaOfResponsibilityTransferPermissions TransferPermissions
		{
			get
			{
				return this._transferPermissions;
			}
			set
			{
				this.SetProperty(ref _transferPermissions, value, "TransferPermissions");
			}
		}
		
		[DataMember()]
		public long Version
		{
			get
			{
				return this._version;
			}
			private set
			{
				this.SetProperty(ref _version, value, "Version");
			}
		}
		
		/// <summary>
		/// Not a DataMember; the area object is reached through the helper from the key field and
		/// is not serialized.
		/// </summary>
		public AreaOfResponsibility AreaOfResponsibility
		{
			get
			{
                return GetReference<AreaOfResponsibility>(ref _areaOfResponsibilityRef, _areaOfResponsibility_fk); 
            }
			set
			{
					SetReference(ref _areaOfResponsibilityRef, value,ref _areaOfResponsibility_fk, "AreaOfResponsibility");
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
					SetReference(ref _operatorGroupRef, value,ref _operatorGroup_fk, "OperatorGroup");
			}
		}
	}
}
