using NeoLinq;
using Newtonsoft.Json;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Object model representing the 'UserBitmaps' table
	/// </summary>
	[DataContract]
	public class UserBitmap : WelnetecEntity, IDatastoreEntity, IUserBitmap
		{
		#region Members
		private long _createVersion;
		private bool _isDeleted;
		private byte[] _photo;
		private int _pk;
		private byte[] _signature;
		private int _user_fk;
		private long _version;
		private User _userRef;
		#endregion

		#region Overrides

		#region ToString
		/// <summary>
		/// Always empty, so a bitmap shows no name in lists or logs.
		/// </summary>
		public override string ToString()
		{
			return string.Empty;
		}
		#endregion
		#endregion

		#region MultiProperty relationships

		#endregion

		#region Properties



		[DataMember]
		public long CreateVersion { get => _createVersion; private set => SetProperty(ref _createVersion, value); }

		[DataMember]
		public bool IsDeleted { get => _isDeleted; private set => SetProperty(ref _isDeleted, value); }

		[DataMember]
		public byte[] Photo { get => _photo; set => SetProperty(ref _photo, value); }

		[DataMember]
		public int Pk { get => _pk; private set => SetProperty(ref _pk, value); }

		/// <summary>
		/// The base class reads and writes the key through this; setting it goes through Pk so
		/// change notification still fires.
		/// </summary>
		protected override int EntityId
		{
			get => _pk;
			set => Pk = value;
		}

		[DataMember]
		public byte[] Signature { get => _signature; set => SetProperty(ref _signature, value); }

		/// <summary>
		/// The key and the User reference are kept in step by the base helpers: setting one updates
		/// the other.
		/// </summary>
		[DataMember]
		public int User_fk
		{
			get => GetForeignKey(ref _user_fk, _userRef);
			set => SetForeignKey(ref _user_fk, value, ref _userRef, "User_fk");
		}

		[DataMember]
		public long Version { get => _version; private set => SetProperty(ref _version, value); }
		#endregion

		#region References to related entities
		/// <summary>
		/// Reference to the User that owns this UserBitmap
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
			var original = (UserBitmap)originalEntity;
			var fresh = (UserBitmap)freshEntity;

			// A property is only taken from the fresh entity when the current value still equals
			// the original, so local edits made since loading are kept.
			if (this.CreateVersion.Compare( original.CreateVersion ))
				this.CreateVersion = fresh.CreateVersion;

			// When only auto-sync properties are refreshed, everything but the create version, key
			// and version is left alone; photo and signature bytes are not reloaded then.
			if (!bAutoSyncOnly && this.IsDeleted.Compare( original.IsDeleted ))
				this.IsDeleted = fresh.IsDeleted;

			if (!bAutoSyncOnly && this.Photo.Compare( original.Photo ))
				this.Photo = fresh.Photo;

			if (this.Pk.Compare( original.Pk ))
				this.Pk = fresh.Pk;

			if (!bAutoSyncOnly && this.Signature.Compare( original.Signature ))
				this.Signature = fresh.Signature;

			if (!bAutoSyncOnly && this.User_fk.Compare( original.User_fk ))
				this.User_fk = fresh.User_fk;

			if (this.Version.Compare( original.Version ))
				this.Version = fresh.Version;
		}

		#endregion
		#endregion
	}
}
