/*
 * Represents one access-log entry for a presence zone: when it was logged and accessed, the access
 * type, and which user, card, operator and zone were involved. Each of these parties is stored
 * both as a plain integer key and as a name string held in the row. The zone and user objects are
 * resolved from those keys through read-only references. The naming and datastore interfaces are
 * met with fixed values: never deleted, create version 0, and a read-only name. Local-time
 * properties convert to and from the stored dates, and Refresh merges a reloaded copy field by
 * field.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using WELNETEC.Support;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Only the DataMember properties are serialized. The computed properties Name, IsDeleted,
    /// CreateVersion, AccessTypeName and the two local-time properties are left out, as are the
    /// references.
    /// </summary>
    [DataContract]
    public class PresenceZoneLog : WelnetecEntity, INamedObject, IContextEntity, INotifyPropertyChanging, INotifyPropertyChanged, IDatabaseEntity, IDatastoreEntity, INamedEntity, IPresenceZoneLog
    {
        #region Fields

        /// <summary>
        /// This reference is typed as Node, not PresenceZone, and is resolved from _presenceZonePK.
        /// </summary>
        private Node _presenceZoneRef;
        private User _userRef;
        private DateTime _accessDate;
        private PresenceZoneAccessType _accessType;
        private int _cardPK;
        private DateTime _logDate;
        private int _operatorPK;
        private int _pk;
        private int _presenceZonePK;
        private int _userPK;
        private long _version;
        /// <summary>
        /// The name fields start as empty strings, so a new log entry exposes empty text rather
        /// than null until they are set.
        /// </summary>
        private string _cardName = string.Empty;
        private string _operatorName = string.Empty;
        private string _presenceZoneName = string.Empty;
        private string _userName = string.Empty;
        #endregion Fields

        #region Constructors
        #endregion Constructors


        #region Data Members

        [DataMember]
        public DateTime AccessDate
        {
            get { return _accessDate; }
            set
            {
                SetProperty(ref _accessDate, value, "AccessDate");
            }
        }

        [DataMember]
        public PresenceZoneAccessType AccessType
        {
            get { return _accessType; }
            set
            {
                SetProperty(ref _accessType, value, "AccessType");
            }
        }

        [DataMember]
        public string CardName
        {
            get { return _cardName; }
            set
            {
                SetProperty(ref _cardName, value, "CardName");
            }
        }

        [DataMember]
        public int CardPK
        {
            get { return _cardPK; }
            set
            {
                SetProperty(ref _cardPK, value, "CardPK");
            }
        }

        [DataMember]
        public DateTime LogDate
        {
            get { return _logDate; }
            set
            {
                SetProperty(ref _logDate, value, "LogDate");
            }
        }

        [DataMember]
        public string OperatorName
        {
            get { return _operatorName; }
            set
            {
                SetProperty(ref _operatorName, value, "OperatorName");
            }
        }

        [DataMember]
        public int OperatorPK
        {
            get { return _operatorPK; }
            set
            {
                SetProperty(ref _operatorPK, value, "OperatorPK");
            }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set
            {
                SetProperty(ref _pk, value, "Pk");
            }
        }

        [DataMember]
        public string PresenceZoneName
        {
            get { return _presenceZoneName; }
            set
            {
                SetProperty(ref _presenceZoneName, value, "PresenceZoneName");
            }
        }

        [DataMember]
        public int PresenceZonePK
        {
            get { return _presenceZonePK; }
            set
            {
                SetProperty(ref _presenceZonePK, value, "PresenceZonePK");
            }
        }

        [DataMember]
        public string UserName
        {
            get { return _userName; }
            set
            {
                SetProperty(ref _userName, value, "UserName");
            }
        }

        [DataMember]
        public int UserPK
        {
            get { return _userPK; }
            set
            {
                SetProperty(ref _userPK, value, "UserPK");
            }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set
            {
                SetProperty(ref _version, value, "Version");
            }
        }
        #endregion Data Members

        #region Reference Members

        /// <summary>
        /// Unlike the Node reference on PresenceZone, these references have no setters. Changing a
        /// link means writing PresenceZonePK or UserPK, and the matching name string is not updated
        /// along with it.
        /// </summary>
        public Node PresenceZone
        {
            get { return GetReference<Node>(ref _presenceZoneRef, _presenceZonePK); }
        }

        public User User
        {
            get { return GetReference<User>(ref _userRef, _userPK); }
        }
        #endregion Reference Members

        #region Methods
        #endregion Methods

        #region Enums
        #endregion Enums

        public string Name
        {
            // The zone name doubles as the entity name. Assigning Name always throws
            // NotSupportedException, so callers must set PresenceZoneName instead.
            get { return PresenceZoneName; }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool IsDeleted
        {
            // Log entries always report themselves as not deleted, with create version 0. These
            // fixed values have no backing fields, so Refresh never touches them.
            get { return false; }
        }

        public long CreateVersion
        {
            get { return 0; }
        }
        public string AccessTypeName
        {
            // Turning the enum into display text is handed to ViewIDTools.GetAccessTypeName on
            // each read; nothing is cached.
            get { return ViewIDTools.GetAccessTypeName(AccessType); }
        }

        public DateTime LogDateLocal
        {
            // Tools.MinDateTime passes through unchanged in both directions, so that value is
            // never shifted by the time-zone offset. Other values are converted with ToLocalTime
            // on read and ToUniversalTime on write. For example, on a machine at UTC+2, a stored
            // 08:00 not marked as local reads back as 10:00, and assigning a local 10:00 stores
            // 08:00.
            get { return LogDate == Tools.MinDateTime ? LogDate : LogDate.ToLocalTime(); }
            set { LogDate = value == Tools.MinDateTime ? value : value.ToUniversalTime(); }
        }

        public DateTime AccessDateLocal
        {
            // Same conversion rule as LogDateLocal, applied to AccessDate.
            get { return AccessDate == Tools.MinDateTime ? AccessDate : AccessDate.ToLocalTime(); }
            set { AccessDate = value == Tools.MinDateTime ? value : value.ToUniversalTime(); }
        }

        #region Plumbing

        /// <summary>
        /// Assigning EntityId goes through the private Pk setter rather than the field.
        /// </summary>
        protected override int EntityId { get { return _pk; } set { Pk = value; } }

        // ReSharper disable ImplicitlyCapturedClosure
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // With bAutoSyncOnly set, only Pk and Version can be refreshed; every other field,
            // including the keys and names held in the log, keeps its local value. Without it,
            // each field is replaced from fresh when NeoCompare.Compare of the current value and
            // the original returns true.
            PresenceZoneLog original = (PresenceZoneLog)originalEntity;
            PresenceZoneLog fresh = (PresenceZoneLog)freshEntity;
            if (!bAutoSyncOnly && NeoCompare.Compare(AccessDate, original.AccessDate))
            {
                this.AccessDate = fresh.AccessDate;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(AccessType, original.AccessType))
            {
                this.AccessType = fresh.AccessType;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(CardName, original.CardName))
            {
                this.CardName = fresh.CardName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(CardPK, original.CardPK))
            {
                this.CardPK = fresh.CardPK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(LogDate, original.LogDate))
            {
                this.LogDate = fresh.LogDate;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(OperatorName, original.OperatorName))
            {
                this.OperatorName = fresh.OperatorName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(OperatorPK, original.OperatorPK))
            {
                this.OperatorPK = fresh.OperatorPK;
            }
            if (NeoCompare.Compare(Pk, original.Pk))
            {
                this.Pk = fresh.Pk;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(PresenceZoneName, original.PresenceZoneName))
            {
                this.PresenceZoneName = fresh.PresenceZoneName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(PresenceZonePK, original.PresenceZonePK))
            {
                this.PresenceZonePK = fresh.PresenceZonePK;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(UserName, original.UserName))
            {
                this.UserName = fresh.UserName;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(UserPK, original.UserPK))
            {
                this.UserPK = fresh.UserPK;
            }
            if (NeoCompare.Compare(Version, original.Version))
            {
                this.Version = fresh.Version;
            }
        }
        // ReSharper restore ImplicitlyCapturedClosure
        #endregion Plumbing
    }

    #region Table Extensions
    #endregion Table Extensions
}
