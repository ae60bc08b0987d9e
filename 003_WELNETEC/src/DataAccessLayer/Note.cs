using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// A note added against a resource, camera etc..
    /// </summary>
    [DataContract]
    public class Note : WelnetecEntity, INote
    {
        #region - Properties -
        /// <summary>
        /// Each foreign-key field is paired with a reference field below it. Both are passed
        /// together to the Get/SetForeignKey and Get/SetReference helpers, so neither should be
        /// assigned directly.
        /// </summary>
        private long _createVersion;
        private bool _isDeleted;
        private DateTime _noteDate;
        private int _noteSubject_fk;
        /// <summary>
        /// Starts as string.Empty, so a new Note reads as empty text rather than null until
        /// NoteText is set.
        /// </summary>
        private string _noteText = string.Empty;
        /// <summary>
        /// Nullable because a note may have no operator. Null here means no Operator reference.
        /// </summary>
        private int? _operator_fk;
        /// <summary>
        /// Kept as its own text column beside Operator_fk, so a name is stored even when
        /// Operator_fk is null.
        /// </summary>
        private string _operatorName = string.Empty;
        private int _pk;
        private long _version;
        private NoteSubject _noteSubjectRef;
        private Operator _operatorRef;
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
            // Private setter: only Refresh writes this, copying it from the fresh database copy.
            // The name string must match the property name for change tracking.
            private set { SetProperty(ref _createVersion, value, "CreateVersion"); }
        }
        /// <summary>
        /// Indicates whether or not the Note has been deleted.
        /// </summary>
        [DataMember]
        public bool IsDeleted
        {
            get
            {
                return _isDeleted;
            }
            // Private setter: callers cannot mark a Note deleted directly. Only Refresh sets it,
            // from the fresh copy.
            private set { SetProperty(ref _isDeleted, value, "IsDeleted"); }
        }
        /// <summary>
        /// The date/time the Note was added.
        /// </summary>
        [DataMember]
        public DateTime NoteDate
        {
            get
            {
                return _noteDate;
            }
            set { SetProperty(ref _noteDate, value, "NoteDate"); }
        }
        /// <summary>
        /// The Note subject.
        /// </summary>
        [DataMember]
        public int NoteSubject_fk
        {
            // Reads through the helper together with _noteSubjectRef, so the key and the loaded
            // NoteSubject are resolved as a pair.
            get { return GetForeignKey<NoteSubject>(ref _noteSubject_fk, _noteSubjectRef); }
            // Setting the key goes through the helper with the reference field, so a previously
            // loaded NoteSubject is not left pointing at a different key.
            set { SetForeignKey<NoteSubject>(ref _noteSubject_fk, value, ref _noteSubjectRef, "NoteSubject_fk"); }
        }
        /// <summary>
        /// The note text.
        /// </summary>
        [DataMember]
        public string NoteText
        {
            get
            {
                return _noteText;
            }
            set { SetProperty(ref _noteText, value, "NoteText"); }
        }
        /// <summary>
        /// The operator adding the note. Can be null
        /// </summary>
        [DataMember]
        public int? Operator_fk
        {
            get { return GetForeignKey<Operator>(ref _operator_fk, _operatorRef); }
            set { SetForeignKey<Operator>(ref _operator_fk, value, ref _operatorRef, "Operator_fk"); }
        }
        /// <summary>
        /// The operators name.
        /// </summary>
        [DataMember]
        public string OperatorName
        {
            get
            {
                return _operatorName;
            }
            set { SetProperty(ref _operatorName, value, "OperatorName"); }
        }
        /// <summary>
        /// The primary key.
        /// </summary>
        [DataMember]
        public int Pk
        {
            get
            {
                return _pk;
            }
            // Private setter. The only outside route is EntityId, which assigns through this
            // setter so the "Pk" change is tracked.
            private set { SetProperty(ref _pk, value, "Pk"); }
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
            // Reads the field directly but writes through Pk, so writes still pass through
            // SetProperty.
            get { return _pk; }
            set { Pk = value; }
        }
        /// <summary>
        /// The Note subject.
        /// </summary>
        public NoteSubject NoteSubject
        {
            // Mirror of NoteSubject_fk. The reference and key are kept consistent by passing both
            // fields to the helper.
            get { return GetReference<NoteSubject>(ref _noteSubjectRef, _noteSubject_fk); }
            set { SetReference<NoteSubject>(ref _noteSubjectRef, value, ref _noteSubject_fk, "NoteSubject"); }
        }
        /// <summary>
        /// The operator adding the note. Can be null
        /// </summary>
        public Operator Operator
        {
            // Operator_fk is nullable, so this reference can be absent.
            get { return GetReference<Operator>(ref _operatorRef, _operator_fk); }
            set { SetReference<Operator>(ref _operatorRef, value, ref _operator_fk, "Operator"); }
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
            // Casts throw InvalidCastException if either argument is not a Note. Callers must pass
            // entities of this type.
            Note original = (Note)originalEntity;
            Note freshDbEntity = (Note)freshEntity;

            // Each property is copied from freshDbEntity only when NeoCompare.Compare on this and
            // original returns true. CreateVersion, Pk and Version are checked even when
            // bAutoSyncOnly is true.
            if (NeoCompare.Compare(this.CreateVersion, original.CreateVersion))
                this.CreateVersion = freshDbEntity.CreateVersion;
            // When bAutoSyncOnly is true, every property guarded by !bAutoSyncOnly keeps its
            // current value. For a Note that is all but CreateVersion, Pk and Version.
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, original.IsDeleted))
                this.IsDeleted = freshDbEntity.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.NoteDate, original.NoteDate))
                this.NoteDate = freshDbEntity.NoteDate;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.NoteSubject_fk, original.NoteSubject_fk))
                this.NoteSubject_fk = freshDbEntity.NoteSubject_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.NoteText, original.NoteText))
                this.NoteText = freshDbEntity.NoteText;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Operator_fk, original.Operator_fk))
                this.Operator_fk = freshDbEntity.Operator_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.OperatorName, original.OperatorName))
                this.OperatorName = freshDbEntity.OperatorName;
            if (NeoCompare.Compare(this.Pk, original.Pk))
                this.Pk = freshDbEntity.Pk;
            if (NeoCompare.Compare(this.Version, original.Version))
                this.Version = freshDbEntity.Version;
        }
        #endregion - Methods -

        #region - Constructors -
        /// <summary>
        /// Constructor.
        /// </summary>
        public Note()
        {
        }
        #endregion - Constructors -
    }
}
