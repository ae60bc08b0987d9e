/*
 * Defines two serializable data entities, a communication log entry and a user, both built on
 * WelnetecEntity. Stored fields change only through the base SetProperty, SetForeignKey and
 * SetReference helpers, and related rows load lazily through GetReference and GetCollection. The
 * "Local" and "ForReports" properties are views over fields held in UTC; they convert to local
 * time but pass the minimum and maximum date markers through unchanged. Refresh merges a fresh
 * copy of a row into the instance by checking each field against an original copy. User also pads
 * or creates its PIN code in BeforeInsert and BeforeUpdate, before it is written.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;
using NeoLinq;
using WELNETEC.Support;
using Solrovia.Unison.Support;

namespace WELNETEC.DataAccessLayer
{
    #region TransmissionLog

    [DataContract]	
	public class TransmissionLog : WelnetecEntity, ITransmissionLog
	{
        #region ITransmissionLog
        /// <summary>
        /// The name is always read from NodeName, and the setter discards its value, so a log entry
        /// can only be renamed through NodeName.
        /// </summary>
        public string Name
        {
            get
            {
                return NodeName;
            }
            set
            {
            }
        }

        /// <summary>
        /// A log entry never reports itself as deleted and has no creation version; these two
        /// members only satisfy the interface.
        /// </summary>
        public bool IsDeleted
        {
            get { return false; }
        }

        public long CreateVersion
        {
            get { return 0; }
        }


        /// <summary>
        /// The minimum date marker is passed through unchanged in both directions, so an unset date
        /// stays equal to Tools.MinDateTime instead of being shifted by the local UTC offset.
        /// </summary>
        public DateTime LogDateLocal
        {
            get
            {
                return LogDate == Tools.MinDateTime ? LogDate : LogDate.ToLocalTime();
            }
            set
            {
                LogDate = value == Tools.MinDateTime ? value : value.ToUniversalTime();
            }
        }

        public string NodeNameLocal
        {
            get
            {
                return NodeName;
            }

        }

        public string DirectionLocal
        {
            get
            {
                return Direction.ToString();
            }
        }

        public string MsgTypeLocal
        {
            get
            {
                return MsgType.ToString();
            }
        }

        public string MsgLocal
        {
            get
            {
                return Msg;
            }
        }

        #endregion

        // Members

        #region Variables and Properties

        Node _nodeRef;
		/// <summary>
		/// Each backing field below is written only through SetProperty, which receives it by ref
		/// along with a string literal that matches its property's name.
		/// </summary>
		CommunicationMsgDirectionEnum _direction;
		string _msg = string.Empty;
		DateTime _logDate;
		CommunicationMsgTypeEnum _msgType;
		string _nodeName = string.Empty;
		int _nodePK;
		int _pk;
		long _version;

		[DataMember()]
		public CommunicationMsgDirectionEnum Direction
		{
			get { return _direction; }
			set { SetProperty(ref _direction, value, "Direction"); }
		}

		[DataMember()]
		public DateTime LogDate
		{
			get { return _logDate; }
			set { SetProperty(ref _logDate, value, "LogDate"); }
		}

        [DataMember()]
		public string Msg
		{
			get { return _msg; }
			set { SetProperty(ref _msg, value, "Msg"); }
		}

		[DataMember()]
		public CommunicationMsgTypeEnum MsgType
		{
			get { return _msgType; }
			set { SetProperty(ref _msgType, value, "MsgType"); }
		}

		[DataMember()]
		public string NodeName
		{
			get { return _nodeName; }
			set { SetProperty(ref _nodeName, value, "NodeName"); }
		}

        [DataMember()]
        public int NodePK
		{
			get { return _nodePK; }
			set { SetProperty(ref _nodePK, value, "NodePK"); }
		}

		/// <summary>
		/// Resolved lazily from the cached reference and _nodePK; with no setter, the linked node
		/// is changed by assigning NodePK.
		/// </summary>
		public Node Node
		{
			get
			{
				return GetReference(ref _nodeRef, _nodePK);
			}
		}

		/// <summary>
		/// The setter is private; the key is assigned only through EntityId or Refresh.
		/// </summary>
		[DataMember()]
		public int Pk
		{
			get { return _pk; }
			private set { SetProperty(ref _pk, value, "Pk"); }
		}

		[DataMember()]
		public long Version
		{
			get { return _version; }
			private set { SetProperty(ref _version, value, "Version"); }
		}

        #endregion

		// Constructors

		#region Constructors
		/// <summary>
		/// Create a new TransmissionLog object.
		/// </summary>
		public TransmissionLog()
		{

		}

		
		#endregion


		// Methods

		#region NeoEntity Members

		protected override int EntityId
		{
			// Maps the base class's generic entity id onto Pk, so the base can read and assign the
			// key without knowing the property.
			get { return _pk; }
			set { Pk = value; }
		}

		/// <summary>
		/// Both arguments are cast to TransmissionLog, so passing another entity type throws
		/// InvalidCastException.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			TransmissionLog originalTransmissionLog = (TransmissionLog)originalEntity;
			TransmissionLog freshTransmissionLog = (TransmissionLog)freshEntity;

			// For each field, NeoCompare.Compare weighs the current value against the original
			// copy, and that result alone decides whether the fresh value replaces it. When
			// bAutoSyncOnly is set, the editable fields are skipped.
			if (!bAutoSyncOnly && NeoCompare.Compare(Direction, originalTransmissionLog.Direction))
				Direction = freshTransmissionLog.Direction;
			if (!bAutoSyncOnly && NeoCompare.Compare(LogDate, originalTransmissionLog.LogDate))
				LogDate = freshTransmissionLog.LogDate;
			if (!bAutoSyncOnly && NeoCompare.Compare(Msg, originalTransmissionLog.Msg))
				Msg = freshTransmissionLog.Msg;
			if (!bAutoSyncOnly && NeoCompare.Compare(MsgType, originalTransmissionLog.MsgType))
				MsgType = freshTransmissionLog.MsgType;
			if (!bAutoSyncOnly && NeoCompare.Compare(NodeName, originalTransmissionLog.NodeName))
				NodeName = freshTransmissionLog.NodeName;
			if (!bAutoSyncOnly && NeoCompare.Compare(NodePK, originalTransmissionLog.NodePK))
				NodePK = freshTransmissionLog.NodePK;
			// Pk and Version ignore bAutoSyncOnly and are always considered for update.
			if (NeoCompare.Compare(Pk, originalTransmissionLog.Pk))
				Pk = freshTransmissionLog.Pk;
			if (NeoCompare.Compare(Version, originalTransmissionLog.Version))
				Version = freshTransmissionLog.Version;
        }

		#endregion
	}

    #endregion


    #region User

    [DataContract]	
	public partial class User : WelnetecEntity, IValidateEntity, IFolderObject, ISegmentedObject, IUser
    {
        #region IUser

        /// <summary>
        /// Explicit interface name: a null Name comes back as an empty string, and assignments are
        /// ignored because Name has a private setter.
        /// </summary>
        string INamedEntity.Name
        {
            get
            {
                return Name ?? String.Empty;
            }
            set
            {
                //Do nothing
            }
        }

        /// <summary>
        /// Returns the photo of the first bitmap in the collection that is not deleted and has a
        /// photo; if none exists, or there is no collection, it returns null.
        /// </summary>
        public byte[] Photo
        {
            get
            {
                var userBitmaps = UserBitmaps;
                if (userBitmaps == null)
                    return null;

                return userBitmaps.Where(ub => !ub.IsDeleted && ub.Photo != null).Select(ub => ub.Photo).FirstOrDefault();
            }
        }

        /// <summary>
        /// Works like Photo but takes the signature image. The first qualifying bitmap may differ
        /// from the one that supplied the photo.
        /// </summary>
        public byte[] Signature
        {
            get
            {
                var userBitmaps = UserBitmaps;
                if (userBitmaps == null)
                    return null;

                return userBitmaps.Where(ub => !ub.IsDeleted && ub.Signature != null).Select(ub => ub.Signature).FirstOrDefault();
            }
        }

        /// <summary>
        /// Uses the same marker pass-through as the other local-time wrappers: only
        /// Tools.MinDateTime is stored without UTC conversion.
        /// </summary>
        public DateTime ValidFromLocal
        {
            get
            {
                return ValidFrom == Tools.MinDateTime ? ValidFrom : ValidFrom.ToLocalTime();
            }
            set
            {
                if (value == Tools.MinDateTime)
                {
                    ValidFrom = value;
                }
                else
                {
                    ValidFrom = value.ToUniversalTime();
                }
            }
        }

        public string AccessFlagsName
        {
            get
            {
                return ViewIDTools.GetUserAccessFlagsName(this.AccessFlags);
            }
        }
        
        public DateTime ValidUntilLocal
        {
            get
            {
                // Tools.MaxDateTime is the "no end" marker here, so it is compared and stored
                // without time zone conversion.
                return ValidUntil == Tools.MaxDateTime ? ValidUntil : ValidUntil.ToLocalTime();
            }
            set
            {
                if (value == Tools.MaxDateTime)
                {
                    ValidUntil = value;
                }
                else if (value.Hour == 0 && value.Minute == 0 && value.Second == 0)
                {
                    // The user has only entered a date and no time (the control probably reports it time as 12:00 AM)
                    // So adjust it to be the last second of the day
                    DateTime dtAdjusted = new DateTime(value.Year, value.Month, value.Day, 23, 59, 59);
                    ValidUntil = dtAdjusted.ToUniversalTime();
                }
                else
                {
                    ValidUntil = value.ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// True when any of the requested bits is set, not all of them. For a mask of two flags,
        /// holding either one is enough. A zero mask always gives false.
        /// </summary>
        public bool SupportAccessFlags(UserAccessFlags eFlags)
        {
            return (this.AccessFlags & eFlags) > 0;
        }

        #endregion


        // Members

        #region Variables and Properties

        UserAccessFlags _accessFlags;
        /// <summary>
        /// These backing fields are written only through SetProperty or SetForeignKey, apart from
        /// the direct writes in the name constructor.
        /// </summary>
        bool _allowAutomaticDeletion;
        long _createVersion;
        Folder _folderRef;
        /// <summary>
        /// The nullable key is kept in step with _folderRef by the foreign key and reference
        /// helpers; null means the user has no folder.
        /// </summary>
        int? _folder_fk;
        string _firstName = string.Empty;
        bool _isDeleted;
        string _lastName = string.Empty;
        string _name;
        string _pinCode = string.Empty;
        int _pk;
        SegmentationProfile _segmentationProfileRef;
        int? _segmentationProfile_fk;
        string _userID = string.Empty;
        DateTime _validFrom;
        DateTime _validUntil;
        long _version;

		[DataMember()]
		public UserAccessFlags AccessFlags
		{
			get { return _accessFlags; }
			set { SetProperty(ref _accessFlags, value, "AccessFlags"); }
		}

		[DataMember()]
		public bool AllowAutomaticDeletion
		{
			get { return _allowAutomaticDeletion; }
			set { SetProperty(ref _allowAutomaticDeletion, value, "AllowAutomaticDeletion"); }
		}

		/// <summary>
		/// CreateVersion, IsDeleted, Name, Pk and Version have private setters and change only
		/// through Refresh, EntityId or the constructor.
		/// </summary>
		[DataMember()]
		public long CreateVersion
		{
			get { return _createVersion; }
			private set { SetProperty(ref _createVersion, value, "CreateVersion"); }
		}

		[DataMember()]
		public string FirstName
		{
			get { return _firstName; }
			set { SetProperty(ref _firstName, value, "FirstName"); }
		}

        /// <summary>
        /// The key is read through GetForeignKey with the cached reference, so it follows the
        /// assigned Folder object and not only the stored integer.
        /// </summary>
        [DataMember()]
        public int? Folder_fk
		{
			get { return GetForeignKey(ref _folder_fk, _folderRef); }
			set { SetForeignKey(ref _folder_fk, value, ref _folderRef, "Folder_fk"); }
		}

		[DataMember()]
		public bool IsDeleted
		{
			get { return _isDeleted; }
			private set { SetProperty(ref _isDeleted, value, "IsDeleted"); }
		}

		[DataMember()]
		public string LastName
		{
			get { return _lastName; }
			set { SetProperty(ref _lastName, value, "LastName"); }
		}

		[DataMember()]
		public string Name
		{
			get { return _name; }
			private set { SetProperty(ref _name, value, "Name"); }
		}

		[DataMember()]
		public string PinCode
		{
			get { return _pinCode; }
			set { SetProperty(ref _pinCode, value, "PinCode"); }
		}

		[DataMember()]
		public int Pk
		{
			get { return _pk; }
			private set { SetProperty(ref _pk, value, "Pk"); }
		}

        [DataMember()]
        public int? SegmentationProfile_fk
		{
			get { return GetForeignKey(ref _segmentationProfile_fk, _segmentationProfileRef); }
			set { SetForeignKey(ref _segmentationProfile_fk, value, ref _segmentationProfileRef, "SegmentationProfile_fk"); }
		}

		[DataMember()]
		public string UserID
		{
			get { return _userID; }
			set { SetProperty(ref _userID, value, "UserID"); }
		}

		[DataMember()]
		public DateTime ValidFrom
		{
			get { return _validFrom; }
			set { SetProperty(ref _validFrom, value, "ValidFrom"); }
		}

		[DataMember()]
		public DateTime ValidUntil
		{
			get { return _validUntil; }
			set { SetProperty(ref _validUntil, value, "ValidUntil"); }
		}

		[DataMember()]
		public long Version
		{
			get { return _version; }
			private set { SetProperty(ref _version, value, "Version"); }
		}


        /// <summary>
        /// Access groups whose PrivateUser_fk points at this user, the counterpart of
        /// GlobalAccessGroups.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AccessGroup> PrivateUserAccessGroups
		{
			get
			{
				return GetCollection((AccessGroup o) => o.PrivateUser_fk);
			}
		}

        [IgnoreDataMember]
        public NeoEntityCollection<AccessGroupUser> AccessGroupUsers
		{
			get
			{
				return GetCollection((AccessGroupUser o) => o.User_fk);
			}
		}

        [IgnoreDataMember]
        public NeoEntityCollection<Card> Cards
		{
			get
			{
				return GetCollection((Card o) => o.User_fk);
			}
		}

        [IgnoreDataMember]
        public NeoEntityCollection<MethodCall> MethodCalls
		{
			get
			{
				return GetCollection((MethodCall o) => o.User_fk);
			}
		}

        [IgnoreDataMember]
        public NeoEntityCollection<PresenceZoneUser> PresenceZoneUsers
		{
			get
			{
				return GetCollection((PresenceZoneUser o) => o.User_fk);
			}
		}

        [IgnoreDataMember]
        public NeoEntityCollection<Term_State> SourceUserTerm_States
		{
			get
			{
				return GetCollection((Term_State o) => o.SourceUser_fk);
			}
		}


        /// <summary>
        /// Setting the reference also updates _folder_fk through SetReference, so Folder and
        /// Folder_fk must not be written with conflicting values.
        /// </summary>
        public Folder Folder
		{
			get
			{
				return GetReference(ref _folderRef, _folder_fk);
			}
            set
            {
                SetReference(ref _folderRef, value, ref _folder_fk, "Folder");
            }
		}

        public SegmentationProfile SegmentationProfile
		{
			get
			{
				return GetReference(ref _segmentationProfileRef, _segmentationProfile_fk);
			}
            set
            {
                SetReference(ref _segmentationProfileRef, value, ref _segmentationProfile_fk, "SegmentationProfile");
            }
		}

        /// <summary>
        /// Photo and Signature both read from this collection.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<UserBitmap> UserBitmaps
		{
			get
			{
				return GetCollection((UserBitmap o) => o.User_fk);
			}
		}

        [IgnoreDataMember]
        public NeoEntityCollection<UserData> UserDatas
		{
			get
			{
				return GetCollection((UserData o) => o.User_fk);
			}
		}

        #endregion


		// Constructors

		#region Constructors
		/// <summary>
		/// Create a new User object.
		/// </summary>
		public User()
		{

		}

		/// <summary>
		/// Create a new User object.
		/// </summary>
		/// <param name="name">The value for the Name property of this instance.</param>
		public User(string name)
		{
			// These fields are written directly, bypassing SetProperty, so no property change is
			// raised here; a Pk of -1 is the starting key for an instance built this way.
			_pk = -1;
			this._name = name;
		}

		#endregion


		// Methods

		#region NeoEntity Members
		protected override int EntityId
		{
			// Maps the base class's entity id onto Pk, in the same way as TransmissionLog.
			get { return _pk; }
			set { Pk = value; }
		}

		/// <summary>
		/// Reads the target length from global settings each call. A blank or whitespace PIN
		/// becomes a random one of that length. A shorter PIN is left-padded with zeros: a length
		/// of 6 turns "42" into "000042". A longer PIN such as "1234567" is left unchanged, because
		/// PadLeft never truncates.
		/// </summary>
		private void PadPinCodeLength()
		{
			int settingValue = MainDB.GlobalSettings.GetSettingInt(GlobalSettingID.UserPinCodeLength);

			if (string.IsNullOrWhiteSpace(PinCode))
			{
				// Create a random pin code
				PinCode = GlobalTools.CreateRandomPinCode(settingValue);
			}
			else
			{
				// Pad the existing PIN code
				if (PinCode.Length != settingValue)
					PinCode = PinCode.PadLeft(settingValue, '0');
			}
		}


        /// <summary>
        /// Builds a new collection from a MainDB query on every read. It keeps only link rows for
        /// this user that are not deleted and whose group has no private owner.
        /// </summary>
        public NeoEntityCollection<AccessGroup> GlobalAccessGroups
		{
			get
			{
                // Get the access groups that are linked directly to this user through the AccessGroupUser (where the access group is not a personal one)
                return new NeoEntityCollection<AccessGroup>(MainDB.AccessGroupUsers.Where(agu => agu.User_fk == Pk && agu.AccessGroup.PrivateUser_fk == null && !agu.IsDeleted).Select(agu => agu.AccessGroup));
			}
		}

		/// <summary>
		/// Maps the Tools.MinDateTime marker to null for reports, and null or the marker back to
		/// Tools.MinDateTime when set.
		/// </summary>
		public DateTime? ValidFromLocalForReports
        {
            get
            {
                if (ValidFrom == Tools.MinDateTime)
                    return null;

                return ValidFrom.ToLocalTime();
            }
            set
            {
                if (value == Tools.MinDateTime || value == null)
                {
					ValidFrom = Tools.MinDateTime;
                }
                else
                {
                    ValidFrom = value.Value.ToUniversalTime();
                }
            }
        }

		/// <summary>
		/// Null and Tools.MaxDateTime both mean no end date. As in ValidUntilLocal, a value of
		/// exactly midnight is stored as 23:59:59 on that same day before conversion to UTC.
		/// </summary>
		public DateTime? ValidUntilLocalForReports
		{
			get
			{
				if (ValidUntil == Tools.MaxDateTime)
					return null;

				return ValidUntil.ToLocalTime();
			}
			set
			{
				if (value == Tools.MaxDateTime || value == null)
				{
					ValidUntil = Tools.MaxDateTime;
				}
				else if (value.Value.Hour == 0 && value.Value.Minute == 0 && value.Value.Second == 0)
				{
					// The user has only entered a date and no time (the control probably reports it time as 12:00 AM)
					// So adjust it to be the last second of the day
					DateTime dtAdjusted = new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 23, 59, 59);
					ValidUntil = dtAdjusted.ToUniversalTime();
				}
				else
				{
					ValidUntil = value.Value.ToUniversalTime();
				}
			}
		}

		/// <summary>
		/// Shows "-" instead of the PIN when there is no MainDB or the PIN code status setting is
		/// not Visible, so reports only reveal PINs while the feature is on.
		/// </summary>
		public string PinCodeForReports
		{
			get
			{
				// MainDB is checked for null before it is used; any setting value other than
				// Visible hides the PIN.
				if (MainDB == null || MainDB.GlobalSettings.GetSettingInt(GlobalSettingID.UserPinCodeVisible) != (int)PinCodeVisibility.Visible)
				{
					return "-";
				}
			
				return PinCode;
			}
		}
        #endregion

		#region NeoEntity Overrides
		/// <summary>
		/// Padding before both insert and update means a PIN saved through these hooks is never
		/// shorter than the configured length.
		/// </summary>
		public void BeforeInsert()
		{
			// Pad out the PIN code
			PadPinCodeLength();
		}

		public void BeforeUpdate()
		{
			// Pad out the PIN code
			PadPinCodeLength();
		}

		public void AfterInsert()
		{

		}

		public void AfterUpdate()
		{

		}


		/// <summary>
		/// Both arguments are cast to User, so another entity type throws InvalidCastException.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			User originalUser = (User)originalEntity;
			User freshUser = (User)freshEntity;
			
            if (!bAutoSyncOnly && NeoCompare.Compare(AccessFlags, originalUser.AccessFlags))
				AccessFlags = freshUser.AccessFlags;
            if (!bAutoSyncOnly && NeoCompare.Compare(AllowAutomaticDeletion, originalUser.AllowAutomaticDeletion))
				AllowAutomaticDeletion = freshUser.AllowAutomaticDeletion;
			// CreateVersion, Name, Pk and Version are considered even when bAutoSyncOnly is set.
			// All other fields, IsDeleted and PinCode included, are merged only on a full refresh.
			if (NeoCompare.Compare(CreateVersion, originalUser.CreateVersion))
                CreateVersion = freshUser.CreateVersion;
			if (!bAutoSyncOnly && NeoCompare.Compare(FirstName, originalUser.FirstName))
				FirstName = freshUser.FirstName;
            if (!bAutoSyncOnly && NeoCompare.Compare(Folder_fk, originalUser.Folder_fk))
				Folder_fk = freshUser.Folder_fk;
			if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalUser.IsDeleted))
				IsDeleted = freshUser.IsDeleted;
			if (!bAutoSyncOnly && NeoCompare.Compare(LastName, originalUser.LastName))
				LastName = freshUser.LastName;
			if (NeoCompare.Compare(Name, originalUser.Name))
                Name = freshUser.Name;
			if (!bAutoSyncOnly && NeoCompare.Compare(PinCode, originalUser.PinCode))
				PinCode = freshUser.PinCode;
			if (NeoCompare.Compare(Pk, originalUser.Pk))
				Pk = freshUser.Pk;
			if (!bAutoSyncOnly && NeoCompare.Compare(SegmentationProfile_fk, originalUser.SegmentationProfile_fk))
				SegmentationProfile_fk = freshUser.SegmentationProfile_fk;
			if (!bAutoSyncOnly && NeoCompare.Compare(UserID, originalUser.UserID))
				UserID = freshUser.UserID;
			if (!bAutoSyncOnly && NeoCompare.Compare(ValidFrom, originalUser.ValidFrom))
				ValidFrom = freshUser.ValidFrom;
			if (!bAutoSyncOnly && NeoCompare.Compare(ValidUntil, originalUser.ValidUntil))
				ValidUntil = freshUser.ValidUntil;
			if (NeoCompare.Compare(Version, originalUser.Version))
				Version = freshUser.Version;
		}
		#endregion
		
	}
	#endregion
}
