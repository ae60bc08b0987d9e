using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Personal note placed in operator notepad. 
    /// Yellow note within operator notepad at APACOM client UI.
    /// </summary>
    [DataContract]
    public class OperatorNote : WelnetecEntity, IOperatorNote
    {
        #region - Properties -
        /// <summary>
        /// Set by the caller, not assigned here. It may come from a workstation clock that differs
        /// from the server clock.
        /// </summary>
        private DateTime _createDate;
        private long _createVersion;
        /// <summary>
        /// Plain int with no validation. Any value is stored and copied as is.
        /// </summary>
        private int _flags;
        private bool _isDeleted;
        private int _owner_fk;
        private int _pk;
        /// <summary>
        /// Nullable: a note may have no sender. Owner_fk is a plain int and always holds a value.
        /// </summary>
        private int? _sender_fk;
        /// <summary>
        /// Starts as string.Empty, so a new note reads as empty text rather than null.
        /// </summary>
        private string _text = string.Empty;

        private long _version;
        private Operator _ownerRef;
        /// <summary>
        /// Owner and Sender both reference Operator, but through separate key and reference fields,
        /// so they can name different operators.
        /// </summary>
        private Operator _senderRef;
        /// <summary>
        /// Date and time when this note was created. 
        /// Workstation and SQL server date and time may not be synchronised.
        /// </summary>
        [DataMember]
        public DateTime CreateDate
        {
            get
            {
                return _createDate;
            }
            set { SetProperty(ref _createDate, value, "CreateDate"); }
        }
        /// <summary>
        /// Specifies the version from which this entity was created. It does not 
        /// change once the entity is created. The value is set server-side when Create is called.
        /// </summary>
        [DataMember]
        public long CreateVersion
        {
            get
            {
                return _createVersion;
            }
            // Private setter: only Refresh writes it. The name string must match the property name
            // for change tracking.
            private set { SetProperty(ref _createVersion, value, "CreateVersion"); }
        }
        /// <summary>
        /// Flags: 0 - one way; 1 - plain text, 2 - RTF...
        /// </summary>
        [DataMember]
        public int Flags
        {
            get
            {
                return _flags;
            }
            set { SetProperty(ref _flags, value, "Flags"); }
        }
        /// <summary>
        /// Indicates whether or not this configuration has been deleted.
        /// </summary>
        [DataMember]
        public bool IsDeleted
        {
            get
            {
                return _isDeleted;
            }
            // Private setter: only Refresh copies this flag from the fresh copy.
            private set { SetProperty(ref _isDeleted, value, "IsDeleted"); }
        }
        /// <summary>
        /// Owner of this note (required).
        /// </summary>
        [DataMember]
        public int Owner_fk
        {
            get { return GetForeignKey<Operator>(ref _owner_fk, _ownerRef); }
            // Setting the key through the helper keeps _ownerRef consistent with the new owner.
            set { SetForeignKey<Operator>(ref _owner_fk, value, ref _ownerRef, "Owner_fk"); }
        }
        /// <summary>
        /// Primary key. Auto-incremented in database.
        /// </summary>
        [DataMember]
        public int Pk
        {
            get
            {
                return _pk;
            }
            // Private setter. EntityId writes through here so the "Pk" change is tracked.
            private set { SetProperty(ref _pk, value, "Pk"); }
        }
        /// <summary>
        /// Sender of this note. Optional, can be null.
        /// </summary>
        [DataMember]
        public int? Sender_fk
        {
            get { return GetForeignKey<Operator>(ref _sender_fk, _senderRef); }
            set { SetForeignKey<Operator>(ref _sender_fk, value, ref _senderRef, "Sender_fk"); }
        }
        /// <summary>
        /// Note text.
        /// </summary>
        [DataMember]
        public string Text
        {
            get
            {
                return _text;
            }
            set { SetProperty(ref _text, value, "Text"); }
        }
        /// <summary>
        /// The database version from when the entity was last changed.
        /// </summary>
        [DataMember]
        public long Version
        {
            get
            {
                return _version;
            }
            private set { SetProperty(ref _version, value, "Version"); }
        }
        /// <summary>
        /// Fast access to primary key
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1033")]
        [IgnoreDataMember]
        protected override int EntityId
        {
            // Reads the field directly but writes through Pk, so writes go through SetProperty.
            get { return _pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// Owner of this note (required).
        /// </summary>
        public Operator Owner
        {
            get { return GetReference<Operator>(ref _ownerRef, _owner_fk); }
            set { SetReference<Operator>(ref _ownerRef, value, ref _owner_fk, "Owner"); }
        }
        /// <summary>
        /// Sender of this note. Optional, can be null.
        /// </summary>
        public Operator Sender
        {
            // Sender_fk is nullable, so this reference can be absent.
            get { return GetReference<Operator>(ref _senderRef, _sender_fk); }
            set { SetReference<Operator>(ref _senderRef, value, ref _sender_fk, "Sender"); }
        }
        #endregion - Properties -

        #region - Methods -
        /// <summary>
        /// Refreshes this instance from another entity (freshEntity). 
        /// The freshEntity is the latest version of the original entity (originalEntity)
        /// with changes made to any properties that conflicted with changes made to this instance. 
        /// This instance would be automatically updated with all the applicable changes contained 
        /// in the latest version of the entity. 
        /// This means Version, CreateVersion and base properties such as ObjectVersion.
        /// </summary>
        /// <param name="originalEntity">this</param>
        /// <param name="freshEntity">Differences (if any) found between versions of the entity</param>
        /// <param name="bAutoSyncOnly">Refresh only values used in auto sync process</param>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // The casts throw if either entity is not an OperatorNote.
            OperatorNote original = (OperatorNote)originalEntity;
            OperatorNote freshDbEntity = (OperatorNote)freshEntity;

            // Each value is copied from freshDbEntity only when NeoCompare.Compare on this and
            // original returns true. When bAutoSyncOnly is true, only CreateVersion, Pk and
            // Version can change.
            if (!bAutoSyncOnly && NeoCompare.Compare(this.CreateDate, original.CreateDate))
                this.CreateDate = freshDbEntity.CreateDate;
            if (NeoCompare.Compare(this.CreateVersion, original.CreateVersion))
                this.CreateVersion = freshDbEntity.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Flags, original.Flags))
                this.Flags = freshDbEntity.Flags;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, original.IsDeleted))
                this.IsDeleted = freshDbEntity.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Owner_fk, original.Owner_fk))
                this.Owner_fk = freshDbEntity.Owner_fk;
            if (NeoCompare.Compare(this.Pk, original.Pk))
                this.Pk = freshDbEntity.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Sender_fk, original.Sender_fk))
                this.Sender_fk = freshDbEntity.Sender_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Text, original.Text))
                this.Text = freshDbEntity.Text;
            if (NeoCompare.Compare(this.Version, original.Version))
                this.Version = freshDbEntity.Version;
        }
        #endregion - Methods -

        #region - Constructors -
        /// <summary>
        /// Constructor.
        /// </summary>
        public OperatorNote()
        {
        }
        #endregion - Constructors -
    }
}
