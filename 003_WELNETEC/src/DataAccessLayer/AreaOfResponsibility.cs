/*
 * Persisted area-of-responsibility record tied to one Node by key, with a catch-all flag, a
 * required operator count and soft-delete and version fields. Its Name is read from the linked
 * Node and cannot be set directly. Field writes go through the base class's SetProperty and
 * SetForeignKey, navigation through GetReference and GetCollection, and Refresh merges a fresh
 * copy field by field with the NeoCompare test. Expressions, failovers, filters, members,
 * operators and operator groups point back at this record through AreaOfResponsibility_fk and are
 * exposed as computed collections.
 */
using System;
using Solrovia.Unison.Abstractions.Enums;
using NeoLinq;
using Solrovia.Unison.Abstractions;
using Solrovia.Unison.Abstractions.Interfaces;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Only DataMember members are serialized; Name, Node and the collections are left out.
    /// </summary>
    [DataContract]
    public class AreaOfResponsibility : WelnetecEntity, INamedObject, IContextEntity, INotifyPropertyChanging, INotifyPropertyChanged, IDatabaseEntity, IDatastoreEntity, INamedEntity, IAreaOfResponsibility
    {
        /// <summary>
        /// CreateVersion, IsDeleted, Pk and Version have private setters, so only this class, as in
        /// Refresh, assigns them.
        /// </summary>
        private long _createVersion;
        private bool _isCatchAll;
        private bool _isDeleted;
        private int _node_fk;
        private int _pk;
        private int _requiredOperators;
        private long _version;
        /// <summary>
        /// Cached Node entity kept beside _node_fk; both go together to the key and reference
        /// helpers.
        /// </summary>
        private Node _nodeRef;

        public AreaOfResponsibility()
        {
        }

        /// <summary>
        /// Satisfies INamedObject and INamedEntity by borrowing the name of the linked Node.
        /// </summary>
        public string Name
        {
            // Dereferences Node without a null check, so reading Name throws
            // NullReferenceException when Node resolves to null, unlike AlarmQueue.ToString, which
            // guards that case.
            get => Node.Name;
            // Any assignment throws NotSupportedException; the name has to be changed on the Node
            // itself.
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// The entity id as defined in the data context
        /// </summary>
        protected override int EntityId
        {
            // Maps the base class's entity id onto Pk in both directions.
            get { return Pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// Both arguments must be AreaOfResponsibility instances or the casts throw
        /// InvalidCastException; each field takes the fresh value only when NeoCompare.Compare on
        /// this instance's value and the original's value returns true.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            AreaOfResponsibility originalAreaOfResponsibility = (AreaOfResponsibility)originalEntity;
            AreaOfResponsibility freshAreaOfResponsibility = (AreaOfResponsibility)freshEntity;

            // CreateVersion, Pk and Version are checked in both modes, while IsCatchAll,
            // IsDeleted, Node_fk and RequiredOperators are skipped when bAutoSyncOnly is true.
            if (NeoCompare.Compare(this.CreateVersion, originalAreaOfResponsibility.CreateVersion))
                this.CreateVersion = freshAreaOfResponsibility.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsCatchAll, originalAreaOfResponsibility.IsCatchAll))
                this.IsCatchAll = freshAreaOfResponsibility.IsCatchAll;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, originalAreaOfResponsibility.IsDeleted))
                this.IsDeleted = freshAreaOfResponsibility.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Node_fk, originalAreaOfResponsibility.Node_fk))
                this.Node_fk = freshAreaOfResponsibility.Node_fk;
            if (NeoCompare.Compare(this.Pk, originalAreaOfResponsibility.Pk))
                this.Pk = freshAreaOfResponsibility.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.RequiredOperators, originalAreaOfResponsibility.RequiredOperators))
                this.RequiredOperators = freshAreaOfResponsibility.RequiredOperators;
            if (NeoCompare.Compare(this.Version, originalAreaOfResponsibility.Version))
                this.Version = freshAreaOfResponsibility.Version;
        }

        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set { SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
        }

        [DataMember]
        public bool IsCatchAll
        {
            get { return _isCatchAll; }
            set { SetProperty<bool>(ref _isCatchAll, value, "IsCatchAll"); }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
        }

        /// <summary>
        /// Plain int key, so every area carries a node key, which is 0 until assigned; it is read
        /// and written with _nodeRef through the foreign-key helpers.
        /// </summary>
        [DataMember]
        public int Node_fk
        {
            get { return GetForeignKey<Node>(ref _node_fk, _nodeRef); }
            set { SetForeignKey<Node>(ref _node_fk, value, ref _nodeRef, "Node_fk"); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty<int>(ref _pk, value, "Pk"); }
        }

        /// <summary>
        /// An int with no range check here, so any value, zero or negative included, is stored as
        /// given.
        /// </summary>
        [DataMember]
        public int RequiredOperators
        {
            get { return _requiredOperators; }
            set { SetProperty<int>(ref _requiredOperators, value, "RequiredOperators"); }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty<long>(ref _version, value, "Version"); }
        }

        /// <summary>
        /// Resolves the Node from _nodeRef and _node_fk; the setter passes both by ref, so
        /// SetReference can update the key along with the reference.
        /// </summary>
        public Node Node
        {
            get { return GetReference<Node>(ref _nodeRef, _node_fk); }
            set { SetReference<Node>(ref _nodeRef, value, ref _node_fk, "Node"); }
        }

        /// <summary>
        /// Each collection below is obtained from GetCollection on each read, matching child rows
        /// whose AreaOfResponsibility_fk points at this record.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AreaOfResponsibilityExpression> AreaOfResponsibilityExpressions
        {
            get { return GetCollection<AreaOfResponsibilityExpression>(o => o.AreaOfResponsibility_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<AreaOfResponsibilityFailover> AreaOfResponsibilityFailovers
        {
            get { return GetCollection<AreaOfResponsibilityFailover>(o => o.AreaOfResponsibility_fk); }
        }

        /// <summary>
        /// Filters keyed to this area; the filter-to-alarm-type rows below are a separate
        /// collection over their own table.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AreaOfResponsibilityFilter> AreaOfResponsibilityFilters
        {
            get { return GetCollection<AreaOfResponsibilityFilter>(o => o.AreaOfResponsibility_fk); }
        }

        /// <summary>
        /// Same table that AlarmType exposes through AlarmType_fk, reached here through
        /// AreaOfResponsibility_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AreaOfResponsibilityFilterAlarmType> AreaOfResponsibilityFilterAlarmTypes
        {
            get { return GetCollection<AreaOfResponsibilityFilterAlarmType>(o => o.AreaOfResponsibility_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<AreaOfResponsibilityMember> AreaOfResponsibilityMembers
        {
            get { return GetCollection<AreaOfResponsibilityMember>(o => o.AreaOfResponsibility_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<AreaOfResponsibilityOperator> AreaOfResponsibilityOperators
        {
            get { return GetCollection<AreaOfResponsibilityOperator>(o => o.AreaOfResponsibility_fk); }
        }

        /// <summary>
        /// Operator group links keyed to this area through AreaOfResponsibility_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<OperatorGroupAreaOfResponsibility> OperatorGroupAreaOfResponsibilities
        {
            get { return GetCollection<OperatorGroupAreaOfResponsibility>(o => o.AreaOfResponsibility_fk); }
        }
    }
}
