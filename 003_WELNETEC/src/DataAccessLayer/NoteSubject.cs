/*
 * Maps a note subject: a named, dated topic that can be tied to a node and to an operator, with a
 * closed flag, an expiry date and the usual key, version and soft delete fields. Property setters
 * go through SetProperty. The two optional links go through the foreign key helpers, each paired
 * with a cached Node or Operator reference. Refresh pulls changed values in from a freshly loaded
 * copy. ShouldCloseSubject works out from ValidUntil whether the subject has expired, and Notes
 * lists the notes that refer to it.
 */
using System;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using WELNETEC.Support;
using System.Runtime.Serialization;
using System.Data.Linq;
using Solrovia.Unison.Abstractions.Interfaces;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class NoteSubject : WelnetecEntity, Solrovia.Unison.Abstractions.Interfaces.INoteSubject
    {
        #region Backing fields

        private long _createVersion;
        private bool _isClosed;
        private bool _isDeleted;
        private string _name = string.Empty;
        /// <summary>
        /// Nullable keys, so a subject may have no node or no operator; each pairs with its cached
        /// reference field below.
        /// </summary>
        private int? _node_fk;
        private int? _operator_fk;
        /// <summary>
        /// Operator name kept as its own stored text, separate from the Operator link, and
        /// refreshed independently of Operator_fk.
        /// </summary>
        private string _operatorName = string.Empty;
        private int _pk;
        private DateTime _subjectDate;
        private DateTime _validUntil;
        private long _version;
        private Node _nodeRef;
        private Operator _operatorRef;
        #endregion

        #region IEntity<int> Members

        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }

        #endregion IEntity<int> Members

        #region IModificationTrackable Members

        /// <summary>
        /// A property takes the fresh value only when NeoCompare.Compare of its current and
        /// original values is true. With bAutoSyncOnly set, only CreateVersion, Pk and Version are
        /// considered, so IsClosed, the dates, the name and the links stay as they are.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            NoteSubject original = (NoteSubject)originalEntity;
            NoteSubject freshData = (NoteSubject)freshEntity;

            if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
                CreateVersion = freshData.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(IsClosed, original.IsClosed))
                IsClosed = freshData.IsClosed;
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
                IsDeleted = freshData.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(Name, original.Name))
                Name = freshData.Name;
            if (!bAutoSyncOnly && NeoCompare.Compare(Node_fk, original.Node_fk))
                Node_fk = freshData.Node_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(Operator_fk, original.Operator_fk))
                Operator_fk = freshData.Operator_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(OperatorName, original.OperatorName))
                OperatorName = freshData.OperatorName;
            if (NeoCompare.Compare(Pk, original.Pk))
                Pk = freshData.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(SubjectDate, original.SubjectDate))
                SubjectDate = freshData.SubjectDate;
            if (!bAutoSyncOnly && NeoCompare.Compare(ValidUntil, original.ValidUntil))
                ValidUntil = freshData.ValidUntil;
            if (NeoCompare.Compare(Version, original.Version))
                Version = freshData.Version;
        }


        #endregion IModificationTrackable Members

        #region Serializable and Uniquifyable properties

        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set { SetProperty(ref _createVersion, value); }
        }
        [DataMember]
        public bool IsClosed
        {
            get { return _isClosed; }
            set { SetProperty(ref _isClosed, value); }
        }
        /// <summary>
        /// Computed, not a DataMember and not handled by Refresh. True only when ValidUntil is
        /// later than Tools.MinDateTime and earlier than the local DateTime.Now, so a ValidUntil at
        /// or below Tools.MinDateTime gives false at any time. For example, a ValidUntil one day
        /// ago gives true and one a day ahead gives false. It only reports the state and does not
        /// set IsClosed.
        /// </summary>
        public bool ShouldCloseSubject
        {
            get { return ValidUntil > Tools.MinDateTime && ValidUntil < DateTime.Now; }
        }
        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty(ref _isDeleted, value); }
        }
        [DataMember]
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
        [DataMember]
        public int? Node_fk
        {
            // Returns int? through GetForeignKey with _nodeRef, so null means no node is linked;
            // Operator_fk below works the same way with _operatorRef.
            get { return GetForeignKey(ref _node_fk, _nodeRef); }
            set { SetForeignKey(ref _node_fk, value, ref _nodeRef); }
        }
        [DataMember]
        public int? Operator_fk
        {
            get { return GetForeignKey(ref _operator_fk, _operatorRef); }
            set { SetForeignKey(ref _operator_fk, value, ref _operatorRef); }
        }
        [DataMember]
        public string OperatorName
        {
            get { return _operatorName; }
            set { SetProperty(ref _operatorName, value); }
        }
        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty(ref _pk, value); }
        }
        [DataMember]
        public DateTime SubjectDate
        {
            get { return _subjectDate; }
            set { SetProperty(ref _subjectDate, value); }
        }
        [DataMember]
        public DateTime ValidUntil
        {
            get { return _validUntil; }
            set { SetProperty(ref _validUntil, value); }
        }
        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty(ref _version, value); }
        }

        #endregion Serializable properties

        #region Association Sets

        /// <summary>
        /// Notes whose NoteSubject_fk points at this subject; excluded from serialization.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<Note> Notes { get { return GetCollection<Note>(o => o.NoteSubject_fk); } }

        #endregion
        #region Foreign Key Associations

        /// <summary>
        /// Neither reference property has a DataMember, so only Node_fk and Operator_fk are
        /// serialized.
        /// </summary>
        public Node Node
        {
            get { return GetReference(ref _nodeRef, _node_fk); }
            set { SetReference(ref _nodeRef, value, ref _node_fk); }
        }
        public Operator Operator
        {
            get { return GetReference(ref _operatorRef, _operator_fk); }
            set { SetReference(ref _operatorRef, value, ref _operator_fk); }
        }

        #endregion
    }
}
