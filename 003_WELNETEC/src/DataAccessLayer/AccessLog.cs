/*
 * Maps one access log row: when the access happened, which card, event, node and user were
 * involved, and a log message. Each related item is stored both as a PK and as a name or label.
 * The class extends WelnetecEntity and implements INamedObject and IAccessLog through the Ed
 * alias. Columns are set through SetProperty, and Refresh merges a reloaded copy one property at a
 * time. The interface members supply a name, fixed deleted and version values, local-time views of
 * the two dates, and a read-only Node reference resolved from NodePK.
 */
using System;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Runtime.Serialization;
using Ed = Solrovia.Unison.Abstractions.Interfaces.IAccessLog;
using NeoLinq;
using WELNETEC.Support;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class AccessLog : WelnetecEntity, INamedObject, Ed
    {
        #region Variables ------------------------------------------------------
        
        /// <summary>
        /// Cache for the Node reference, used only by the read-only Node property together with
        /// _nodePK.
        /// </summary>
        private Node _nodeRef;
        private DateTime _accessDate;
        /// <summary>
        /// The string fields start as empty strings, except _logMessage, which stays null until it
        /// is set.
        /// </summary>
        private string _cardName = string.Empty;
        private int _cardPK;
        private string _eventName = String.Empty;
        private int _eventPK;
        private DateTime _logDate;
        private string _logMessage;
        private string _nodeLabel = string.Empty;
        private string _nodeName = string.Empty;
        private int _nodePK;
        private int _pk;
        private string _userName = string.Empty;
        private int _userPK;
        private long _version;

        #endregion ------------------------------------------------------ Variables

        #region IDatabaseObject Members ----------------------------------------

        /// <summary>
        /// Reads come straight from the field, while writes go through the private Pk setter and so
        /// through SetProperty.
        /// </summary>
        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// Uses the same merge rule as the other entities: a property takes the fresh value only
        /// when NeoCompare.Compare of its current and original values returns true. When
        /// bAutoSyncOnly is set, only Pk and Version are refreshed, and the logged card, event,
        /// node, user, date and message values are kept.
        /// </summary>
        protected override void Refresh( IContextEntity originalEntity, IContextEntity freshEntity,
            bool bAutoSyncOnly = false )
        {
            // Both arguments must be AccessLog instances, because any other type throws
            // InvalidCastException at these casts.
            AccessLog original = (AccessLog)originalEntity;
            AccessLog fresh = (AccessLog)freshEntity;

            if( !bAutoSyncOnly && NeoCompare.Compare( AccessDate, original.AccessDate ) )
                AccessDate = fresh.AccessDate;
            if( !bAutoSyncOnly && NeoCompare.Compare( CardName, original.CardName ) )
                CardName = fresh.CardName;
            if( !bAutoSyncOnly && NeoCompare.Compare( CardPK, original.CardPK ) )
                CardPK = fresh.CardPK;
            if( !bAutoSyncOnly && NeoCompare.Compare( EventName, original.EventName ) )
                EventName = fresh.EventName;
            if( !bAutoSyncOnly && NeoCompare.Compare( EventPK, original.EventPK ) )
                EventPK = fresh.EventPK;
            if( !bAutoSyncOnly && NeoCompare.Compare( LogDate, original.LogDate ) )
                LogDate = fresh.LogDate;
            if( !bAutoSyncOnly && NeoCompare.Compare( LogMessage, original.LogMessage ) )
                LogMessage = fresh.LogMessage;
            if( !bAutoSyncOnly && NeoCompare.Compare( NodeLabel, original.NodeLabel ) )
                NodeLabel = fresh.NodeLabel;
            if( !bAutoSyncOnly && NeoCompare.Compare( NodeName, original.NodeName ) )
                NodeName = fresh.NodeName;
            if( !bAutoSyncOnly && NeoCompare.Compare( NodePK, original.NodePK ) )
                NodePK = fresh.NodePK;
            if (NeoCompare.Compare(Pk, original.Pk))
                Pk = fresh.Pk;
            if( !bAutoSyncOnly && NeoCompare.Compare( UserName, original.UserName ) )
                UserName = fresh.UserName;
            if( !bAutoSyncOnly && NeoCompare.Compare( UserPK, original.UserPK ) )
                UserPK = fresh.UserPK;
            if( NeoCompare.Compare( Version, original.Version ) )
                Version = fresh.Version;
        }

        #endregion ------------------------------------------------ IDatabaseObject

        #region Properties -----------------------------------------------------

        [DataMember] public DateTime AccessDate
        {
            get { return _accessDate; }
            set { SetProperty( ref _accessDate, value, "AccessDate" ); }
        }

        [DataMember]
        public string CardName
        {
            get { return _cardName; }
            set { SetProperty( ref _cardName, value, "CardName" ); }
        }

        [DataMember]
        public int CardPK
        {
            get { return _cardPK; }
            set { SetProperty( ref _cardPK, value, "CardPK" ); }
        }

        [DataMember]
        public string EventName
        {
            get { return _eventName; }
            set { SetProperty( ref _eventName, value, "EventName" ); }
        }

        [DataMember]
        public int EventPK
        {
            get { return _eventPK; }
            set { SetProperty( ref _eventPK, value, "EventPK" ); }
        }

        [DataMember]
        public DateTime LogDate
        {
            get { return _logDate; }
            set { SetProperty( ref _logDate, value, "LogDate" ); }
        }

        [DataMember]
        public string LogMessage
        {
            get { return _logMessage; }
            set { SetProperty( ref _logMessage, value, "LogMessage" ); }
        }

        [DataMember]
        public string NodeLabel
        {
            get { return _nodeLabel; }
            set { SetProperty( ref _nodeLabel, value, "NodeLabel" ); }
        }

        [DataMember] public string NodeName
        {
            get { return _nodeName; }
            set { SetProperty( ref _nodeName, value, "NodeName" ); }
        }

        [DataMember] public int NodePK
        {
            get { return _nodePK; }
            set { SetProperty( ref _nodePK, value, "NodePK" ); }
        }

        /// <summary>
        /// Pk and Version have private setters. Inside this class they are written only by Refresh,
        /// and Pk is also written through EntityId.
        /// </summary>
        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty( ref _pk, value, "Pk" ); }
        }

        [DataMember] public string UserName
        {
            get { return _userName; }
            set { SetProperty( ref _userName, value, "UserName" ); }
        }

        [DataMember] public int UserPK
        {
            get { return _userPK; }
            set { SetProperty( ref _userPK, value, "UserPK" ); }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty( ref _version, value, "Version" ); }
        }

        #region IAccessLog implementation

        /// <summary>
        /// For INamedObject, the event name serves as the name.
        /// </summary>
        public string Name
        {
            get { return EventName; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// No field backs a deleted flag or a create version here, so these interface members
        /// return fixed values: false and 0.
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
        /// Reads LogDate as UTC whatever its stored Kind, because SpecifyKind relabels the value
        /// without shifting it, and then converts it to local time. Unlike the AccessGroupUser
        /// getters, a Local-kind value is therefore still shifted. Tools.MinDateTime is returned or
        /// stored unchanged. The setter converts to UTC, and a value of Kind Unspecified is treated
        /// as local.
        /// </summary>
        public DateTime LogDateLocal
        {
            get
            {
                if( LogDate == Tools.MinDateTime )
                    return LogDate;
                else
                    return DateTime.SpecifyKind( LogDate, DateTimeKind.Utc ).ToLocalTime();
            }
            set
            {
                if( value == Tools.MinDateTime )
                {
                    LogDate = value;
                }
                else
                {
                    LogDate = value.ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// Applies the same conversion as LogDateLocal to AccessDate, with the same handling of
        /// Tools.MinDateTime.
        /// </summary>
        public DateTime AccessDateLocal
        {
            get
            {
                if( AccessDate == Tools.MinDateTime )
                    return AccessDate;
                else
                    return DateTime.SpecifyKind( AccessDate, DateTimeKind.Utc ).ToLocalTime();
            }
            set
            {
                if( value == Tools.MinDateTime )
                {
                    AccessDate = value;
                }
                else
                {
                    AccessDate = value.ToUniversalTime();
                }
            }
        }

        // IAccessLog
        public Node Node
        {
            // Resolved through GetReference from the cached _nodeRef and _nodePK. There is no
            // setter, so NodePK is the only writable node link in this class.
            get { return GetReference( ref _nodeRef, _nodePK ); }
        }

        #endregion // IAccessLog implementation
        #endregion -------------------------------------------------- Properties
    }
}
