/*
 * Holds one property value for one node: the row links a node to a property definition by key and
 * carries the value as a string plus an optional integer. Each foreign key is paired with a cached
 * reference object, and each accessor hands both fields of its pair to the base class helpers.
 * Refresh copies values field by field from a fresh copy of the row, checking each field against
 * an original snapshot. EntityId routes the row's identity through Pk.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Stores the value of a node's property instance. Each node that has a property assigned will have an entry in this table
	/// </summary>
	[DataContract]
    public class NodePropertyData : WelnetecEntity, INodePropertyData
    {
        private long _createVersion;
        private int? _intValue;
        private bool _isDeleted;
        private int _node_fk;
        private int _pk;
        private int _propertyDefinition_fk;
        private string _value;
        private long _version;
        private Node _nodeRef;
        private NodePropertyDefinition _propertyDefinitionRef;

        /// <summary>
        /// Yields "node name : definition name", e.g. "Pump1 : Flow"; either side becomes "???"
        /// when the reference or its Name is null, so it can be called on a half-built row.
        /// </summary>
        public override string ToString()
        {
            return (this.Node?.Name ?? "???") + " : " + (this.PropertyDefinition?.Name ?? "???");
        }

        protected override int EntityId
        {
            get { return _pk; }
            // Goes through the Pk setter rather than writing _pk, so identity changes take the
            // same SetProperty path as any other write.
            set { this.Pk = value; }
        }
        #region Entity Member Refresh
		/// <summary>
		/// A field takes the fresh value only when NeoCompare.Compare of this instance's current
		/// value and the original snapshot's value returns true. With bAutoSyncOnly set, the fields
		/// guarded by !bAutoSyncOnly (IsDeleted, both keys and Value) are left alone, so only
		/// CreateVersion, IntValue, Pk and Version can change. The casts throw InvalidCastException
		/// if either argument is not a NodePropertyData.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			NodePropertyData original=(NodePropertyData)originalEntity;
			NodePropertyData fresh=(NodePropertyData)freshEntity;

            if (NeoCompare.Compare(this.CreateVersion, original.CreateVersion))
				this.CreateVersion = fresh.CreateVersion;
            if (NeoCompare.Compare(this.IntValue, original.IntValue))
				this.IntValue = fresh.IntValue;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, original.IsDeleted))
				this.IsDeleted = fresh.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Node_fk, original.Node_fk))
				this.Node_fk = fresh.Node_fk;
            if (NeoCompare.Compare(this.Pk, original.Pk))
				this.Pk = fresh.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.PropertyDefinition_fk, original.PropertyDefinition_fk))
				this.PropertyDefinition_fk = fresh.PropertyDefinition_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Value, original.Value))
				this.Value = fresh.Value;
            if (NeoCompare.Compare(this.Version, original.Version))
				this.Version = fresh.Version;
		}
		#endregion

        #region Entity Members
        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            // Private setter: outside this class, CreateVersion, IsDeleted and Version change only
            // through Refresh, and Pk only through Refresh or EntityId.
            private set { SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
        }

        [DataMember]
        public int? IntValue
        {
            get { return _intValue; }
            private set { SetProperty<int>(ref _intValue, value, "IntValue"); }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
        }

        [DataMember]
        public int Node_fk
        {
            // Both the key and the cached Node reference are passed. The Node property below
            // passes the same pair with the roles swapped, so either accessor sees both fields.
            get { return GetForeignKey<Node>(ref _node_fk, _nodeRef); }
            set { SetForeignKey<Node>(ref _node_fk, value, ref _nodeRef, "Node_fk"); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty<int>(ref _pk, value, "Pk"); }
        }

        [DataMember]
        public int PropertyDefinition_fk
        {
            get { return GetForeignKey<NodePropertyDefinition>(ref _propertyDefinition_fk, _propertyDefinitionRef); }
            set { SetForeignKey<NodePropertyDefinition>(ref _propertyDefinition_fk, value, ref _propertyDefinitionRef, "PropertyDefinition_fk"); }
        }

        [DataMember]
        public string Value
        {
            get { return _value; }
            set { SetProperty<string>(ref _value, value, "Value"); }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty<long>(ref _version, value, "Version"); }
        }

        public Node Node
        {
            get { return GetReference<Node>(ref _nodeRef, _node_fk); }
            set { SetReference<Node>(ref _nodeRef, value, ref _node_fk, "Node"); }
        }

        public NodePropertyDefinition PropertyDefinition
        {
            get { return GetReference<NodePropertyDefinition>(ref _propertyDefinitionRef, _propertyDefinition_fk); }
            set { SetReference<NodePropertyDefinition>(ref _propertyDefinitionRef, value, ref _propertyDefinition_fk, "PropertyDefinition"); }
        }
        #endregion

    }
}
