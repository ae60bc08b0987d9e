using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Linq;
using System.Linq.Expressions;
using NeoLinq;
using WELNETEC.Support;
using Solrovia.Unison.Abstractions.Enums;
using F=Solrovia.Unison.Abstractions.Extensions.FieldExtension;
using C=Solrovia.Unison.Abstractions;
using I=Solrovia.Unison.Abstractions.Interfaces;
namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// A flat log record of a term state change; it stores node and event keys and names as copies,
    /// so the log keeps its text if those rows change later.
    /// </summary>
    [DataContract]
    public class TermLog : WelnetecEntity, INamedObject, I.ITermLog
    {
    #region Overridden Properties

        /// <summary> Provides a common interface with the otherObject object types which are allowed to be undeleted from the database </summary>
        public string Name { get => EventName; set => throw new NotSupportedException(); }

        /// <summary> Provides a common interface with the otherObject object types which are allowed to be deleted from the database </summary>
        public bool IsDeleted { get => false; }

        /// <summary> Creation counter for the record </summary>
        public Int64 CreateVersion { get => 0; }

        /// <summary> Log date in Local machine time </summary>
        public DateTime LogDateLocal // Normally used to display dates
        {
            // LogDate is kept in UTC; Tools.MinDateTime passes through unconverted in both
            // directions so the sentinel never shifts by the time zone offset.
            get { return (LogDate == Tools.MinDateTime) ? LogDate : LogDate.ToLocalTime(); }
            set { LogDate = (value == Tools.MinDateTime) ? value : value.ToUniversalTime(); }
        }

        /// <summary> Source date in Local machine time </summary>
        public DateTime SourceDateLocal // Normally used to display dates
        {
            // Same rule as LogDateLocal: SourceDate is stored in UTC and the minimum-date sentinel
            // is left as is.
            get { return (SourceDate == Tools.MinDateTime) ? SourceDate : SourceDate.ToLocalTime(); }
            set { SourceDate = (value == Tools.MinDateTime) ? value : value.ToUniversalTime(); }
        }
    #endregion

        /// <summary> Constructor </summary>
        public TermLog()
            : base()
        { }

#region Generated Properties
		protected override int EntityId
		{
			get { return Pk; }
			set { this.Pk = value; }
		}

		/// <summary> Refreshes an entity with changes caused by a third party </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			TermLog originalObject = (TermLog)originalEntity;
			TermLog freshObject = (TermLog)freshEntity;

			if(bAutoSyncOnly == false && NeoCompare.Compare(this.Active, originalObject.Active))
				this.Active = freshObject.Active;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.Blocked, originalObject.Blocked))
				this.Blocked = freshObject.Blocked;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.EventName, originalObject.EventName))
				this.EventName = freshObject.EventName;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.EventPK, originalObject.EventPK))
				this.EventPK = freshObject.EventPK;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.EventText, originalObject.EventText))
				this.EventText = freshObject.EventText;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.EventValue, originalObject.EventValue))
				this.EventValue = freshObject.EventValue;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.LogDate, originalObject.LogDate))
				this.LogDate = freshObject.LogDate;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.NodeLabel, originalObject.NodeLabel))
				this.NodeLabel = freshObject.NodeLabel;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.NodeName, originalObject.NodeName))
				this.NodeName = freshObject.NodeName;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.NodePK, originalObject.NodePK))
				this.NodePK = freshObject.NodePK;
			if(NeoCompare.Compare(this.Pk, originalObject.Pk))
				this.Pk = freshObject.Pk;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.SourceDate, originalObject.SourceDate))
				this.SourceDate = freshObject.SourceDate;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.SourceOperatorPK, originalObject.SourceOperatorPK))
				this.SourceOperatorPK = freshObject.SourceOperatorPK;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.SourcePersonName, originalObject.SourcePersonName))
				this.SourcePersonName = freshObject.SourcePersonName;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.SourceUserPK, originalObject.SourceUserPK))
				this.SourceUserPK = freshObject.SourceUserPK;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.SysReset, originalObject.SysReset))
				this.SysReset = freshObject.SysReset;
			if(bAutoSyncOnly == false && NeoCompare.Compare(this.TestMode, originalObject.TestMode))
				this.TestMode = freshObject.TestMode;
			if(NeoCompare.Compare(this.Version, originalObject.Version))
				this.Version = freshObject.Version;

		}

        [DataMember]
        public bool Active
        {
            get { return _active; }
            set { SetProperty(ref _active, value); }
        }

        [DataMember]
        public bool Blocked
        {
            get { return _blocked; }
            set { SetProperty(ref _blocked, value); }
        }

        [DataMember]
        public string EventName
        {
            get { return _eventName; }
            set { SetProperty(ref _eventName, value); }
        }

        [DataMember]
        public int EventPK
        {
            get { return _eventPK; }
            set { SetProperty(ref _eventPK, value); }
        }

        [DataMember]
        public string EventText
        {
            get { return _eventText; }
            set { SetProperty(ref _eventText, value); }
        }

        [DataMember]
        public int EventValue
        {
            get { return _eventValue; }
            set { SetProperty(ref _eventValue, value); }
        }

        /// <summary>
        /// Stored in UTC; use LogDateLocal for display so the conversion and sentinel rule apply.
        /// </summary>
        [DataMember]
        public DateTime LogDate
        {
            get { return _logDate; }
            set { SetProperty(ref _logDate, value); }
        }

        [DataMember]
        public string NodeLabel
        {
            get { return _nodeLabel; }
            set { SetProperty(ref _nodeLabel, value); }
        }

        [DataMember]
        public string NodeName
        {
            get { return _nodeName; }
            set { SetProperty(ref _nodeName, value); }
        }

        /// <summary>
        /// Plain key with no foreign-key tracking; the Node property resolves it on read, and there
        /// is no Node setter.
        /// </summary>
        [DataMember]
        public int NodePK
        {
            get { return _nodePK; }
            set { SetProperty(ref _nodePK, value); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
			private set { SetProperty(ref _pk, value); }
        }

        [DataMember]
        public DateTime SourceDate
        {
            get { return _sourceDate; }
            set { SetProperty(ref _sourceDate, value); }
        }

        [DataMember]
        public int SourceOperatorPK
        {
            get { return _sourceOperatorPK; }
            set { SetProperty(ref _sourceOperatorPK, value); }
        }

        [DataMember]
        public string SourcePersonName
        {
            get { return _sourcePersonName; }
            set { SetProperty(ref _sourcePersonName, value); }
        }

        [DataMember]
        public int SourceUserPK
        {
            get { return _sourceUserPK; }
            set { SetProperty(ref _sourceUserPK, value); }
        }

        [DataMember]
        public bool SysReset
        {
            get { return _sysReset; }
            set { SetProperty(ref _sysReset, value); }
        }

        [DataMember]
        public bool TestMode
        {
            get { return _testMode; }
            set { SetProperty(ref _testMode, value); }
        }

        [DataMember]
        public Int64 Version
        {
            get { return _version; }
			private set { SetProperty(ref _version, value); }
        }
        #endregion

		/// <summary> Node Class reference </summary>
		/// <remarks> This object represents a reference to a class in this database </remarks>
        public Node Node { get { return GetReference(ref _nodeRef, _nodePK); } }

        #region Backing Store Definition

		private bool _active;                           // Field name for Active
		private bool _blocked;                          // Field name for Blocked
		/// <summary>
		/// String fields start as empty rather than null so reads and comparisons in Refresh see a
		/// value before loading.
		/// </summary>
		private string _eventName = string.Empty;                    // Field name for EventName
		private int _eventPK;                           // Field name for EventPK
		private string _eventText = string.Empty;                    // Field name for EventText
		private int _eventValue;                        // Field name for EventValue
		private DateTime _logDate;                      // Field name for LogDate
		private string _nodeLabel = string.Empty;                    // Field name for NodeLabel
		private string _nodeName = string.Empty;                     // Field name for NodeName
		private int _nodePK;                            // Field name for NodePK
		private int _pk;                                // Field name for Pk
		private DateTime _sourceDate;                   // Field name for SourceDate
		private int _sourceOperatorPK;                  // Field name for SourceOperatorPK
		private string _sourcePersonName = string.Empty;             // Field name for SourcePersonName
		private int _sourceUserPK;                      // Field name for SourceUserPK
		private bool _sysReset;                         // Field name for SysReset
		private bool _testMode;                         // Field name for TestMode
		private Int64 _version;                         // Field name for Version
		private Node _nodeRef;
        
        #endregion
    }
}
