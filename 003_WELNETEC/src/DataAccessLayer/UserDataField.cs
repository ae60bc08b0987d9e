/*
 * Maps a row of the UserDataFields table to an entity whose setters all go through the base
 * class's SetProperty. DeviceType_fk and the DeviceType reference are paired through the base
 * foreign-key and reference helpers, which share the cached _deviceTypeRef. DataFieldUserDatas
 * gives the UserData rows whose DataField_fk points at this field. Refresh copies values from a
 * fresh instance into this one, property by property, wherever Compare between the current and
 * original value returns true.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.Runtime.Serialization;
using Unison = Solrovia.Unison;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Object model representing the 'UserDataFields' table
	/// </summary>
	[DataContract]
	public class UserDataField : WelnetecEntity, INamedObject, IDatastoreEntity, IUserDataField
	{
		#region Members
		private long _createVersion;
		private string _defaultValue;
		/// <summary>
		/// Nullable, so a field need not be linked to a device type.
		/// </summary>
		private int? _deviceType_fk;
		private Unison.Abstractions.Enums.UserDataFieldType _fieldType;
		private bool _isDeleted;
		private bool _isHidden;
		private bool _isRequired;
		private bool _isUnique;
		private int? _maxValue;
		private int? _minValue;
		private int _pk;
		private int? _userDataFieldID;
		private long _version;
		/// <summary>
		/// Cached DeviceType object, handed to both the key and the reference helpers so the two
		/// stay paired.
		/// </summary>
		private DeviceType _deviceTypeRef;
		/// <summary>
		/// These strings start as empty rather than null, unlike _defaultValue, which starts as
		/// null.
		/// </summary>
		private string _description = string.Empty;
		private string _designerGroup = string.Empty;
		private string _inputMask = string.Empty;
		private string _name = string.Empty;
		private string _possibleValues = string.Empty;
		#endregion
		
		#region Overrides

		#region ToString
		/// <summary>
		/// Returns Name, the same result the WelnetecEntity base gives for any INamedObject.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
		#endregion
		#endregion
		
		#region MultiProperty relationships
			
		#endregion

		#region Properties

		/// <summary>
		/// IgnoreDataMember keeps this related collection out of serialization; the lambda names
		/// DataField_fk as the key that links UserData rows back to this field.
		/// </summary>
		[IgnoreDataMember]
		public NeoLinq.NeoEntityCollection<UserData> DataFieldUserDatas
		{
			get => GetCollection<UserData>(o => o.DataField_fk);
		}

		[DataMember]
		public long CreateVersion { get => _createVersion; private set => SetProperty(ref _createVersion, value); }
		
		[DataMember]
		public string DefaultValue { get => _defaultValue; set => SetProperty(ref _defaultValue, value); }
		
		[DataMember]
		public string Description { get => _description; set => SetProperty(ref _description, value); }
		
		[DataMember]
		public string DesignerGroup { get => _designerGroup; set => SetProperty(ref _designerGroup, value); }
		
		[DataMember]
		public int? DeviceType_fk {
		        // The getter passes the cached reference along with the stored key, and the setter
		        // passes the reference by ref and gives the property name as a string.
		        get => GetForeignKey( ref _deviceType_fk, _deviceTypeRef );
			set => SetForeignKey( ref _deviceType_fk, value, ref _deviceTypeRef, "DeviceType_fk" );
		}

		/// <summary>
		/// Explicit interface member: it always reports false and throws away any assigned value,
		/// so nothing is stored or serialized for it.
		/// </summary>
		bool IUserDataField.IsSystemField { get => false; set { } }

		[DataMember]
		public Unison.Abstractions.Enums.UserDataFieldType FieldType { get => _fieldType; set => SetProperty(ref _fieldType, value); }

		[DataMember]
		public string InputMask { get => _inputMask; set => SetProperty(ref _inputMask, value); }
		
		/// <summary>
		/// The setter is private, so inside this class the flag changes only in Refresh.
		/// </summary>
		[DataMember]
		public bool IsDeleted { get => _isDeleted; private set => SetProperty(ref _isDeleted, value); }
		
		[DataMember]
		public bool IsHidden { get => _isHidden; set => SetProperty(ref _isHidden, value); }
		
		[DataMember]
		public bool IsRequired { get => _isRequired; set => SetProperty(ref _isRequired, value); }
		
		[DataMember]
		public bool IsUnique { get => _isUnique; set => SetProperty(ref _isUnique, value); }
		
		[DataMember]
		public int? MaxValue { get => _maxValue; set => SetProperty(ref _maxValue, value); }
		
		[DataMember]
		public int? MinValue { get => _minValue; set => SetProperty(ref _minValue, value); }
		
		[DataMember]
		public string Name { get => _name; set => SetProperty(ref _name, value); }
		
		/// <summary>
		/// Private setter: inside this class Pk is assigned only through EntityId and Refresh.
		/// </summary>
		[DataMember]
		public int Pk { get => _pk; private set => SetProperty(ref _pk, value); }

		/// <summary>
		/// Maps the base entity id to Pk, and the setter goes through Pk so the value passes
		/// through SetProperty like any other property.
		/// </summary>
		protected override int EntityId
		{
			get => _pk;
			set => Pk = value;
		}

[DataMember]
		public string PossibleValues { get => _possibleValues; set => SetProperty(ref _possibleValues, value); }
		
		[DataMember]
		public int? UserDataFieldID { get => _userDataFieldID; set => SetProperty(ref _userDataFieldID, value); }
		
		[DataMember]
		public long Version { get => _version; private set => SetProperty(ref _version, value); }
		#endregion
		
		#region References to related entities
		/// <summary>
		/// SetReference takes the key by ref, so assigning a DeviceType can also change
		/// DeviceType_fk through the same helper.
		/// </summary>
		public DeviceType DeviceType {
		        get => GetReference( ref _deviceTypeRef, _deviceType_fk );
			set => SetReference( ref _deviceTypeRef, value, ref _deviceType_fk, "DeviceType" );
		}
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
			// Direct casts throw InvalidCastException if either argument is not a UserDataField.
			var original = (UserDataField)originalEntity;
			var fresh = (UserDataField)freshEntity;

			// CreateVersion, Pk and Version are refreshed even when bAutoSyncOnly is true; every
			// other property is skipped in that mode.
			if (this.CreateVersion.Compare( original.CreateVersion ))
				this.CreateVersion = fresh.CreateVersion;

			if (!bAutoSyncOnly && this.DefaultValue.Compare( original.DefaultValue ))
				this.DefaultValue = fresh.DefaultValue;

			if (!bAutoSyncOnly && this.Description.Compare( original.Description ))
				this.Description = fresh.Description;

			if (!bAutoSyncOnly && this.DesignerGroup.Compare( original.DesignerGroup ))
				this.DesignerGroup = fresh.DesignerGroup;

			// Assigning the key goes through SetForeignKey, so the cached DeviceType reference
			// takes part in the refresh as well.
			if (!bAutoSyncOnly && this.DeviceType_fk.Compare( original.DeviceType_fk ))
				this.DeviceType_fk = fresh.DeviceType_fk;

			if (!bAutoSyncOnly && this.FieldType.Compare( original.FieldType ))
				this.FieldType = fresh.FieldType;

			if (!bAutoSyncOnly && this.InputMask.Compare( original.InputMask ))
				this.InputMask = fresh.InputMask;

			if (!bAutoSyncOnly && this.IsDeleted.Compare( original.IsDeleted ))
				this.IsDeleted = fresh.IsDeleted;

			if (!bAutoSyncOnly && this.IsHidden.Compare( original.IsHidden ))
				this.IsHidden = fresh.IsHidden;

			if (!bAutoSyncOnly && this.IsRequired.Compare( original.IsRequired ))
				this.IsRequired = fresh.IsRequired;

			if (!bAutoSyncOnly && this.IsUnique.Compare( original.IsUnique ))
				this.IsUnique = fresh.IsUnique;

			if (!bAutoSyncOnly && this.MaxValue.Compare( original.MaxValue ))
				this.MaxValue = fresh.MaxValue;

			if (!bAutoSyncOnly && this.MinValue.Compare( original.MinValue ))
				this.MinValue = fresh.MinValue;

			if (!bAutoSyncOnly && this.Name.Compare( original.Name ))
				this.Name = fresh.Name;

			// Goes through the private Pk setter, the same path EntityId uses.
			if (this.Pk.Compare( original.Pk ))
				this.Pk = fresh.Pk;

			if (!bAutoSyncOnly && this.PossibleValues.Compare( original.PossibleValues ))
				this.PossibleValues = fresh.PossibleValues;

			if (!bAutoSyncOnly && this.UserDataFieldID.Compare( original.UserDataFieldID ))
				this.UserDataFieldID = fresh.UserDataFieldID;

			if (this.Version.Compare( original.Version ))
				this.Version = fresh.Version;
		}

		#endregion
		#endregion
	}
}
