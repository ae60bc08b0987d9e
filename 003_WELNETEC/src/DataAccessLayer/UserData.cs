using NeoLinq;
using Newtonsoft.Json;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Object model representing the 'UserData' table
	/// </summary>
	[DataContract]
	public class UserData : WelnetecEntity, IDatastoreEntity, IUserData
		{
		#region Members
		private long _createVersion;
		private int _dataField_fk;
		private bool _isDeleted;
		private int _pk;
		private int _user_fk;
		private string _value = string.Empty;
		private long _version;
		private UserDataField _dataFieldRef;
		private User _userRef;
		#endregion
		
		#region Overrides
		/// <summary>
		/// Read-only alias for DataField_fk, kept for the interface contract.
		/// </summary>
		public int DataFieldID => DataField_fk;
		#region ToString
		/// <summary>
		/// Loads the referenced field to get its name, so this needs that field to be resolvable.
		/// </summary>
		public override string ToString()
		{
			return DataField.Name;
		}
		#endregion
		#endregion
		
		#region MultiProperty relationships
			
		#endregion
		
		#region Properties
			
		[DataMember]
		public long CreateVersion { get => _createVersion; private set => SetProperty(ref _createVersion, value); }
		
		/// <summary>
		/// The key and the DataField reference are kept in step by the base helpers: setting one
		/// updates the other.
		/// </summary>
		[DataMember]
		public int DataField_fk {
			get => GetForeignKey( ref _dataField_fk, _dataFieldRef );
			set => SetForeignKey( ref _dataField_fk, value, ref _dataFieldRef, "DataField_fk" );
		}
		
		[DataMember]
		public bool IsDeleted { get => _isDeleted; private set => SetProperty(ref _isDeleted, value); }
		
		[DataMember]
		public int Pk { get => _pk; private set => SetProperty(ref _pk, value); }

		protected override int EntityId
		{
			get => _pk;
			set => Pk = value;
		}

[DataMember]
		public int User_fk {
			get => GetForeignKey(ref _user_fk, _userRef);
			set => SetForeignKey(ref _user_fk, value, ref _userRef, "User_fk");
		}
		
		[DataMember]
		public string Value { get => _value; set => SetProperty(ref _value, value); }
		
		[DataMember]
		public long Version { get => _version; private set => SetProperty(ref _version, value); }
		#endregion

		#region References to related entities
		/// <summary>
		/// Reference to the UserDataField Object for setting the data.
		/// </summary>
		public UserDataField DataField {
			get => GetReference( ref _dataFieldRef, _dataField_fk );
			set => SetReference( ref _dataFieldRef, value, ref _dataField_fk, "DataField" );
		}

		/// <summary>
		/// Reference to the User this data belongs to.
		/// </summary>
		public User User { get => GetReference(ref _userRef, _user_fk); set => SetReference(ref _userRef, value, ref _user_fk, "User"); }
		#endregion

		#region Collections of related entities
		#endregion

		#region Additional code created by user
		#region Refresh
		
		/// <summary>
		/// This method will be called by the base <see cref="ContextEntity.SuppressChangeNotificationsAndApplyFreshEntityValues" /> or <see cref="ContextEntity.ApplyFreshDataOnSave(IContextEntity)" />.
		/// Allows to apply values from <paramref name="freshEntity" /> to <paramref name="originalEntity" /> during the entity refresh process.
		/// </summary>
		/// <param name="originalEntity">The entity instance that contains the original values.</param>
		/// <param name="freshEntity">The entity instance that contains the fresh values.</param>
		/// <param name="bAutoSyncOnly">Indicates whether only the properties marked for auto sync with SyncClient should be refreshed.</param>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			// Both casts throw if the refresh is ever passed entities of another type.
			var original = (UserData)originalEntity;
			var fresh = (UserData)freshEntity;

			// Only values not changed locally since loading are replaced with the fresh ones.
			if (this.CreateVersion.Compare( original.CreateVersion ))
				this.CreateVersion = fresh.CreateVersion;

			// In auto-sync-only mode, the field link, owner, value and deleted flag are left as
			// they are.
			if (!bAutoSyncOnly && this.DataField_fk.Compare( original.DataField_fk ))
				this.DataField_fk = fresh.DataField_fk;

			if (!bAutoSyncOnly && this.IsDeleted.Compare( original.IsDeleted ))
				this.IsDeleted = fresh.IsDeleted;

			if (this.Pk.Compare( original.Pk ))
				this.Pk = fresh.Pk;

			if (!bAutoSyncOnly && this.User_fk.Compare( original.User_fk ))
				this.User_fk = fresh.User_fk;

			if (!bAutoSyncOnly && this.Value.Compare( original.Value ))
				this.Value = fresh.Value;

			if (this.Version.Compare( original.Version ))
				this.Version = fresh.Version;


		}

		#endregion
		#endregion
	}
}
