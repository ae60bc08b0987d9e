/*
 * Maps an operator account: login name, full name, default language, operator type, Windows user
 * name and SID, plus key, version and soft delete fields. The operator type is fixed at
 * construction and can afterwards change only from inside the class, for example through Refresh.
 * A single static SysOp instance of type System is built when the type is initialised. The
 * association sets expose the entities that refer to an operator through a foreign key, and the
 * table extension finds the active SuperUser.
 */
using System;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Linq.Expressions;
using WELNETEC.Properties;
using Solrovia.Unison.Abstractions.Enums;
using System.Runtime.Serialization;
using System.Data.Linq;
using Solrovia.Unison.Abstractions.Interfaces;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class Operator : WelnetecEntity, Solrovia.Unison.Abstractions.Interfaces.IOperator
    {
        #region Backing fields

        private long _createVersion;
        private string _defaultLanguage = string.Empty;
        private string _fullName = string.Empty;
        private bool _isDeleted;
        private string _name = string.Empty;
        private OperatorType _operatorType;
        private int _pk;
        private long _version;
        /// <summary>
        /// Unlike the other string fields, these two start as null rather than string.Empty, so a
        /// new operator can report null for them.
        /// </summary>
        private string _windowsUserName;
        private string _windowsUserSid;

        #endregion

        #region Constructor
        /// <summary>
        /// The parameterless form gives an OperatorType of Normal.
        /// </summary>
        public Operator()
            : this(OperatorType.Normal)
        { }
        /// <summary>
        /// OperatorType has a private setter, so this constructor, the SysOp initializer and
        /// Refresh are the places that set it.
        /// </summary>
        public Operator(OperatorType type)
        {
            OperatorType = type;
        }
        #endregion

        #region SysOp

        /// <summary>
        /// One shared instance built at type initialisation, with Name from Resources.SysOpName and
        /// OperatorType System. Its Pk stays at 0 because nothing here assigns it. Because every
        /// caller of SysOp gets this same object, a change made through one of its public setters
        /// is seen by all of them.
        /// </summary>
        private static Operator s_pSysOp = new Operator() { Name = Resources.SysOpName, OperatorType = OperatorType.System };
        public static Operator SysOp
        {
            get { return s_pSysOp; }
        }

        #endregion SysOp

        #region IEntity<int> Members

        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }

        #endregion IEntity<int> Members

        #region IModificationTrackable Members

        /// <summary>
        /// Fresh values are taken only where NeoCompare.Compare of the current and original values
        /// is true. With bAutoSyncOnly set, only CreateVersion, Pk and Version are considered, so
        /// the names, language, type and Windows fields are left alone. The casts throw
        /// InvalidCastException for other entity types.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            Operator original = (Operator)originalEntity;
            Operator freshData = (Operator)freshEntity;

            if (NeoCompare.Compare(CreateVersion, original.CreateVersion))
                CreateVersion = freshData.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(DefaultLanguage, original.DefaultLanguage))
                DefaultLanguage = freshData.DefaultLanguage;
            if (!bAutoSyncOnly && NeoCompare.Compare(FullName, original.FullName))
                FullName = freshData.FullName;
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, original.IsDeleted))
                IsDeleted = freshData.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(Name, original.Name))
                Name = freshData.Name;
            if (!bAutoSyncOnly && NeoCompare.Compare(OperatorType, original.OperatorType))
                OperatorType = freshData.OperatorType;
            if (NeoCompare.Compare(Pk, original.Pk))
                Pk = freshData.Pk;
            if (NeoCompare.Compare(Version, original.Version))
                Version = freshData.Version;
            if (!bAutoSyncOnly && NeoCompare.Compare(WindowsUserName, original.WindowsUserName))
                WindowsUserName = freshData.WindowsUserName;
            if (!bAutoSyncOnly && NeoCompare.Compare(WindowsUserSid, original.WindowsUserSid))
                WindowsUserSid = freshData.WindowsUserSid;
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
        public string DefaultLanguage
        {
            get { return _defaultLanguage; }
            set { SetProperty(ref _defaultLanguage, value); }
        }
        [DataMember]
        public string FullName
        {
            get { return _fullName; }
            set { SetProperty(ref _fullName, value); }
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
        public OperatorType OperatorType
        {
            get { return _operatorType; }
            private set { SetProperty(ref _operatorType, value); }
        }
        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty(ref _pk, value); }
        }
        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty(ref _version, value); }
        }
        [DataMember]
        public string WindowsUserName
        {
            // WindowsUserName can only be set inside the class, for example by Refresh, while
            // WindowsUserSid below has a public setter.
            get { return _windowsUserName; }
            private set { SetProperty(ref _windowsUserName, value); }
        }
        [DataMember]
        public string WindowsUserSid
        {
            get { return _windowsUserSid; }
            set { SetProperty(ref _windowsUserSid, value); }
        }

        #endregion Serializable properties

        #region Association Sets

        /// <summary>
        /// Each set gathers the entities whose named foreign key equals this operator; all of them
        /// are excluded from serialization.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<ClientConfig> ClientConfigs { get { return GetCollection<ClientConfig>(o => o.Operator_fk); } }
        [IgnoreDataMember]
        public NeoEntityCollection<ClientRole> ClientRoles { get { return GetCollection<ClientRole>(o => o.Operator_fk); } }
        [IgnoreDataMember]
        public NeoEntityCollection<MethodCall> MethodCalls { get { return GetCollection<MethodCall>(o => o.Operator_fk); } }
        [IgnoreDataMember]
        public NeoEntityCollection<Note> Notes { get { return GetCollection<Note>(o => o.Operator_fk); } }
        [IgnoreDataMember]
        public NeoEntityCollection<NoteSubject> NoteSubjects { get { return GetCollection<NoteSubject>(o => o.Operator_fk); } }
        [IgnoreDataMember]
        public NeoEntityCollection<OperatorGroupMember> OperatorGroupMembers { get { return GetCollection<OperatorGroupMember>(o => o.Operator_fk); } }
        /// <summary>
        /// OperatorNote refers to an operator twice, so the owner and sender roles get separate
        /// sets keyed by Owner_fk and Sender_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<OperatorNote> OwnerOperatorNotes { get { return GetCollection<OperatorNote>(o => o.Owner_fk); } }
        [IgnoreDataMember]
        public NeoEntityCollection<OperatorNote> SenderOperatorNotes { get { return GetCollection<OperatorNote>(o => o.Sender_fk); } }
        [IgnoreDataMember]
        public NeoEntityCollection<Subscriber> Subscribers { get { return GetCollection<Subscriber>(o => o.Operator_fk); } }
        [IgnoreDataMember]
        public NeoEntityCollection<Term_State> SourceOperatorTerm_States { get { return GetCollection<Term_State>(o => o.SourceOperator_fk); } }

        #endregion
    }
    public static class OperatorTableExtensions
    {
        /// <summary>
        /// Returns the first non-deleted SuperUser, or null when there is none. The query has no
        /// ordering, so when several such operators exist, this code does not fix which one is
        /// returned.
        /// </summary>
        public static Operator GetAdminOperator(this DatastoreTable<Operator> pTable)
        {
            return pTable.Where(o => o.OperatorType == OperatorType.SuperUser && !o.IsDeleted).FirstOrDefault();
        }
    }
}
