/*
 * Represents one card as a serializable data-contract entity: its number fields, raw binary data,
 * status, linked user, profile and layout. A PropertyChanged handler registered in the constructor
 * resets the invalid-attempt count whenever Status is set to Active, so each status change on this
 * class can have that side effect. Helper members build the display name through CardDataLogic,
 * trim the hex form of the card data to the profile's length, and clone or block the card. Refresh
 * merges a freshly loaded copy field by field against an original snapshot.
 */
using System;
using System.Runtime.Serialization;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Collections.Generic;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using WELNETEC.Support;
using Solrovia.Unison.Common.Logic;

namespace WELNETEC.DataAccessLayer
{
    #region Card

    [DataContract()]
    public class Card : WelnetecEntity, Solrovia.Unison.Abstractions.Interfaces.ICard
    {
        /// <summary>
        /// These text fields start as empty strings, while _comment below has no initializer and is
        /// null by default.
        /// </summary>
        private string _cardNumber = string.Empty;
        private string _miscNumber = string.Empty;
        private string _name = string.Empty;
        private string _systemNumber = string.Empty;
        private string _versionNumber = string.Empty;
        private string _xmlData = string.Empty;        

        /// <summary>
        /// Subscribes the status handler at construction, so object initializers such as the one in
        /// Clone already run with it attached.
        /// </summary>
        public Card()
        {
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Card_PropertyChanged);
        }

        /// <summary>
        /// Reacts only to a PropertyChanged event named "Status" whose new value is Active, and
        /// then sets InvalidAttempts to 0. Any other status, including BlockedByCommand, leaves the
        /// count alone.
        /// </summary>
        void Card_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Status" && Status == CardStatus.Active)
            {
                InvalidAttempts = 0;
            }
        }

        /// <summary>
        /// Uses only the profile fields that are not deleted. CardProfile must be resolvable or
        /// this throws.
        /// </summary>
        public void CompileName()
        {
            Name = CardDataLogic.CompileCardName(this, (ICardProfile)this.CardProfile, (IEnumerable<ICardProfileField>)this.CardProfile.CardProfileFields.NotDeleted());
        }

        /// <summary>
        /// Same as CompileName() but allows you to specify what fields should be used for the name. This can 
        /// be used to override the CardProfileFields relationship in case these fields are in a modified state
        /// and need to be saved so that they get a new version number on save. Useful for bulk updates where
        /// you need to check for changed fields before saving.
        /// </summary>
        /// <param name="pCardProfileFields"></param>
        public void CompileName(List<CardProfileField> pCardProfileFields)
        {
            Name = CardDataLogic.CompileCardName(this, (ICardProfile)this.CardProfile, (IEnumerable<ICardProfileField>)pCardProfileFields);
        }

        /// <summary>
        /// Keeps one hex digit per four units of CardProfile.Length, rounded up, and cuts any extra
        /// digits from the left.
        /// </summary>
        public string CardDataString
        {
            get
            {
                // Example: Length 26 gives 26 / 4 = 6.5, which rounds up to 7.
                int maxLength = (int)Math.Ceiling(CardProfile.Length / 4d);
                string hexCardData = CardDataLogic.BytesToHexString(BinaryCardData);
                // With maxLength 7 and hex text of 8 characters, Substring(1) keeps the last 7.
                // Text of 7 or fewer characters is returned unchanged.
                if (hexCardData.Length > maxLength)
                {
                    return hexCardData.Substring(hexCardData.Length - maxLength);
                }
                else
                {
                    return hexCardData;
                }
            }
        }

        /// <summary>
        /// Returns null when the card is not attached to a context. Otherwise it goes through User,
        /// which must resolve.
        /// </summary>
        public NeoEntityCollection<UserData> UserDatas
        {
            get
            {
                if (Context == null)
                {
                    return null;
                }
                return User.UserDatas;
            }
            // The setter stores nothing; any assigned value is discarded.
            private set
            {
            }
        }

        /// <summary>
        /// Create an (unsaved) duplicate of this card instance
        /// </summary>
        /// <returns></returns>
        public Card Clone()
        {
            // Shares the same User, CardProfile and CardLayout objects as this card. Pk,
            // CreateVersion, Version, IsDeleted and LastChanged are not carried over. Status is
            // assigned before InvalidAttempts, so a count zeroed by the Active handler is then
            // overwritten with the copied count.
            Card card = new Card() { User = User, CardProfile = CardProfile, CardNumber = CardNumber, VersionNumber = VersionNumber, SystemNumber = SystemNumber, MiscNumber = MiscNumber, Name = Name, Status = Status, Comment = Comment, XmlData = XmlData, CardLayout = CardLayout, InvalidAttempts = InvalidAttempts };
            // When BinaryCardData is null, the clone's data is left unset. Otherwise the helper is
            // called over the whole range, from 0 to Length.
            if (this.BinaryCardData != null)
            {
                card.BinaryCardData = Tools.CreateArrayFromSubArray<byte>(BinaryCardData, 0, BinaryCardData.Length);
            }
            return card;
        }

        /// <summary>
        /// Check the CardStatus to see if the card has been blocked by a command.
        /// </summary>
        public bool IsCardBlockedByCommand
        {
            get
            {
                return this.Status == CardStatus.BlockedByCommand;
            }
        }
        /// <summary>
        /// Set the CardStatus to 'BlockedByCommand' if the card is active.
        /// </summary>
        public void SetBlockedByCommandStatus()
        {
            // Any status other than Active is left as it is, so calling this twice, or on a card
            // in another state, has no effect.
            if (this.Status == CardStatus.Active)
            {
                this.Status = CardStatus.BlockedByCommand;
            }
        }
        /// <summary>
        /// Restore a blocked card if BlockedByCommand was previously set.
        /// </summary>
        public void RestoreBlockedByCommandStatus()
        {
            // Setting Active here also fires the constructor's handler, which zeroes
            // InvalidAttempts.
            if (this.Status == CardStatus.BlockedByCommand)
            {
                this.Status = CardStatus.Active;
            }
        }

		#region Refresh functionality

		/// <summary>
		/// The getter reads _pk directly, while the setter goes through Pk so that SetProperty
		/// runs.
		/// </summary>
		protected override int EntityId { get { return _pk; } set { Pk = value; } }
        
        /// <summary>
        /// Casts both arguments to Card, which throws InvalidCastException for any other entity
        /// type. Each field takes the fresh value only when NeoCompare.Compare returns true for
        /// this instance's value against the original.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            Card originalEntityAsCard = (Card)originalEntity;
            Card freshEntityAsCard = (Card)freshEntity;

			if (!bAutoSyncOnly && NeoCompare.Compare(this.BinaryCardData, originalEntityAsCard.BinaryCardData))
			{
				this.BinaryCardData = freshEntityAsCard.BinaryCardData;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.CardLayout_fk, originalEntityAsCard.CardLayout_fk))
			{
				this.CardLayout_fk = freshEntityAsCard.CardLayout_fk;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.CardNumber, originalEntityAsCard.CardNumber))
			{
				this.CardNumber = freshEntityAsCard.CardNumber;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.CardProfile_fk, originalEntityAsCard.CardProfile_fk))
			{
				this.CardProfile_fk = freshEntityAsCard.CardProfile_fk;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.Comment, originalEntityAsCard.Comment))
			{
				this.Comment = freshEntityAsCard.Comment;
			}

			if (NeoCompare.Compare(this.CreateVersion, originalEntityAsCard.CreateVersion))
			{
				this.CreateVersion = freshEntityAsCard.CreateVersion;
			}

			// InvalidAttempts is refreshed before Status. If Status is then set to Active here,
			// the handler zeroes the count just copied in.
			if (!bAutoSyncOnly && NeoCompare.Compare(this.InvalidAttempts, originalEntityAsCard.InvalidAttempts))
			{
				this.InvalidAttempts = freshEntityAsCard.InvalidAttempts;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, originalEntityAsCard.IsDeleted))
			{
				this.IsDeleted = freshEntityAsCard.IsDeleted;
			}

			// CreateVersion, LastChanged, Pk and Version skip the bAutoSyncOnly check, so these
			// four refresh in every mode.
			if (NeoCompare.Compare(this.LastChanged, originalEntityAsCard.LastChanged))
			{
				this.LastChanged = freshEntityAsCard.LastChanged;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.MiscNumber, originalEntityAsCard.MiscNumber))
			{
				this.MiscNumber = freshEntityAsCard.MiscNumber;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.Name, originalEntityAsCard.Name))
			{
				this.Name = freshEntityAsCard.Name;
			}

			if (NeoCompare.Compare(this.Pk, originalEntityAsCard.Pk))
			{
				this.Pk = freshEntityAsCard.Pk;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.Status, originalEntityAsCard.Status))
			{
				this.Status = freshEntityAsCard.Status;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.SystemNumber, originalEntityAsCard.SystemNumber))
			{
				this.SystemNumber = freshEntityAsCard.SystemNumber;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.User_fk, originalEntityAsCard.User_fk))
			{
				this.User_fk = freshEntityAsCard.User_fk;
			}

			if (NeoCompare.Compare(this.Version, originalEntityAsCard.Version))
			{
				this.Version = freshEntityAsCard.Version;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.VersionNumber, originalEntityAsCard.VersionNumber))
			{
				this.VersionNumber = freshEntityAsCard.VersionNumber;
			}

			if (!bAutoSyncOnly && NeoCompare.Compare(this.XmlData, originalEntityAsCard.XmlData))
			{
				this.XmlData = freshEntityAsCard.XmlData;
			}
		}

		#endregion

		#region Card Column Definitions

		/// <summary>
		/// Backing fields for the data members. Key fields pair with the *Ref fields, and the
		/// accessors pass both to the base helpers so the key and the cached reference are read and
		/// set together.
		/// </summary>
		private byte[] _binaryCardData;
		private Nullable<int> _cardLayout_fk;
		private int _cardProfile_fk;
		private string _comment;
		private long _createVersion;
		private int _invalidAttempts;
		private bool _isDeleted;
		private System.DateTime _lastChanged;
		private int _pk;
		private CardStatus _status;
		private int _user_fk;
		private long _version;
		private CardLayout _cardLayoutRef;

		private CardProfile _cardProfileRef;

		private User _userRef;

		/// <summary>
		/// FindByData in CardTableExtensions matches this value against padded card data, and
		/// CardDataString shows its hex form.
		/// </summary>
		[DataMember()]
		public byte[] BinaryCardData
		{
			get
			{
				return this._binaryCardData;
			}
			set
			{
				this.SetProperty(ref this._binaryCardData, value, "BinaryCardData");
			}
		}

		[DataMember()]
		public Nullable<int> CardLayout_fk
		{
			get
			{
				return this.GetForeignKey<CardLayout>(ref _cardLayout_fk, _cardLayoutRef);
			}
			set
			{
				this.SetForeignKey<CardLayout>(ref this._cardLayout_fk, value, ref this._cardLayoutRef, "CardLayout_fk");
			}
		}

		public CardLayout CardLayout
		{
			get
			{
				return this.GetReference<CardLayout>(ref this._cardLayoutRef, this._cardLayout_fk);
			}
			set
			{
				this.SetReference<CardLayout>(ref this._cardLayoutRef, value, ref this._cardLayout_fk, "CardLayout");
			}
		}

		[DataMember()]
		public string CardNumber
		{
			get
			{
				return this._cardNumber;
			}
			set
			{
				this.SetProperty(ref this._cardNumber, value, "CardNumber");
			}
		}

		[DataMember()]
		public int CardProfile_fk
		{
			get
			{
				return this.GetForeignKey<CardProfile>(ref _cardProfile_fk, _cardProfileRef);
			}
			set
			{
				this.SetForeignKey<CardProfile>(ref this._cardProfile_fk, value, ref this._cardProfileRef, "CardProfile_fk");
			}
		}

		public CardProfile CardProfile
		{
			get
			{
				return this.GetReference<CardProfile>(ref this._cardProfileRef, this._cardProfile_fk);
			}
			set
			{
				this.SetReference<CardProfile>(ref this._cardProfileRef, value, ref this._cardProfile_fk, "CardProfile");
			}
		}

		[DataMember()]
		public string Comment
		{
			get
			{
				return this._comment;
			}
			set
			{
				this.SetProperty(ref this._comment, value, "Comment");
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
				this.SetProperty(ref this._createVersion, value, "CreateVersion");
			}
		}

		/// <summary>
		/// Reset to 0 by the status handler whenever Status is set to Active.
		/// </summary>
		[DataMember()]
		public int InvalidAttempts
		{
			get
			{
				return this._invalidAttempts;
			}
			set
			{
				this.SetProperty(ref this._invalidAttempts, value, "InvalidAttempts");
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
				this.SetProperty(ref this._isDeleted, value, "IsDeleted");
			}
		}

		[DataMember()]
		public System.DateTime LastChanged
		{
			get
			{
				return this._lastChanged;
			}
			private set
			{
				this.SetProperty(ref this._lastChanged, value, "LastChanged");
			}
		}

		[DataMember()]
		public string MiscNumber
		{
			get
			{
				return this._miscNumber;
			}
			set
			{
				this.SetProperty(ref this._miscNumber, value, "MiscNumber");
			}
		}

		[DataMember()]
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this.SetProperty(ref this._name, value, "Name");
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
				this.SetProperty(ref this._pk, value, "Pk");
			}
		}

		/// <summary>
		/// Every set raises the change through SetProperty, which is what lets the constructor's
		/// handler react to Active.
		/// </summary>
		[DataMember()]
		public CardStatus Status
		{
			get
			{
				return this._status;
			}
			set
			{
				this.SetProperty(ref this._status, value, "Status");
			}
		}

		[DataMember()]
		public string SystemNumber
		{
			get
			{
				return this._systemNumber;
			}
			set
			{
				this.SetProperty(ref this._systemNumber, value, "SystemNumber");
			}
		}

		/// <summary>
		/// Non-nullable key, so a card always carries a user key. UserDatas reads through this
		/// relation.
		/// </summary>
		[DataMember()]
		public int User_fk
		{
			get
			{
				return this.GetForeignKey<User>(ref _user_fk, _userRef);
			}
			set
			{
				this.SetForeignKey<User>(ref this._user_fk, value, ref this._userRef, "User_fk");
			}
		}

		public User User
		{
			get
			{
				return this.GetReference<User>(ref this._userRef, this._user_fk);
			}
			set
			{
				this.SetReference<User>(ref this._userRef, value, ref this._user_fk, "User");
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
				this.SetProperty(ref this._version, value, "Version");
			}
		}

		[DataMember()]
		public string VersionNumber
		{
			get
			{
				return this._versionNumber;
			}
			set
			{
				this.SetProperty(ref this._versionNumber, value, "VersionNumber");
			}
		}

		[DataMember()]
		public string XmlData
		{
			get
			{
				return this._xmlData;
			}
			set
			{
				this.SetProperty(ref this._xmlData, value, "XmlData");
			}
		}

		#endregion
	}
	#endregion
}
