/*
 * Defines a reusable property that nodes can carry, identified by Pk and shown by its Label, with
 * an Enabled switch and a soft-delete flag. Name is only an alias for Label, so code using
 * INamedObject reads and writes the same field. Refresh merges a fresh copy field by field against
 * an original snapshot. Three collection properties reach the rows whose foreign key points back
 * at this definition.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Property definitions are used as templates when assigning properties to nodes. A property definitions stores the display label for a property assigned to a node
	/// </summary>
	[DataContract]
    public class NodePropertyDefinition : WelnetecEntity, INamedObject, INodePropertyDefinition
    {
        private long _createVersion;
        private bool _enabled;
        private bool _isDeleted;
        private int _pk;
        private long _version;
        /// <summary>
        /// Starts as an empty string rather than null, so Name and Label return a non-null string
        /// on a new instance until something sets null.
        /// </summary>
        private string _label = string.Empty;

        public NodePropertyDefinition()
        {
        }

        public NodePropertyDefinition(int pk)
        {
            // Writes the field directly, bypassing the Pk setter and SetProperty, so building an
            // instance by key does not go through that path.
            _pk = pk;
        }

        #region INamedObject Members

        public string Name
		{
			get { return Label; }
			set { Label = value; }
		}

		#endregion

        protected override int EntityId
        {
            get { return _pk; }
            set { this.Pk = value; }
        }
        #region Entity Member Refresh
		/// <summary>
		/// A field takes the fresh value only when NeoCompare.Compare of its current and original
		/// values is true. With bAutoSyncOnly set, Enabled, IsDeleted and Label are skipped,
		/// leaving only CreateVersion, Pk and Version.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			NodePropertyDefinition original=(NodePropertyDefinition)originalEntity;
			NodePropertyDefinition fresh=(NodePropertyDefinition)freshEntity;

            if (NeoCompare.Compare(this.CreateVersion, original.CreateVersion))
				this.CreateVersion = fresh.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Enabled, original.Enabled))
				this.Enabled = fresh.Enabled;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, original.IsDeleted))
				this.IsDeleted = fresh.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Label, original.Label))
				this.Label = fresh.Label;
            if (NeoCompare.Compare(this.Pk, original.Pk))
				this.Pk = fresh.Pk;
            if (NeoCompare.Compare(this.Version, original.Version))
				this.Version = fresh.Version;
		}
		#endregion

        #region Entity Members
        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set { SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
        }

        [DataMember]
        public bool Enabled
        {
            get { return _enabled; }
            set { SetProperty<bool>(ref _enabled, value, "Enabled"); }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
        }

        [DataMember]
        public string Label
        {
            get { return _label; }
            set { SetProperty<string>(ref _label, value, "Label"); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty<int>(ref _pk, value, "Pk"); }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty<long>(ref _version, value, "Version"); }
        }

        /// <summary>
        /// Each collection comes from GetCollection with a selector naming the child's key column
        /// that refers to this definition. IgnoreDataMember keeps these collections out of the
        /// serialized contract, so only the scalar members above travel.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AreaOfResponsibilityExpression> AreaOfResponsibilityExpressions
        {
            get { return GetCollection<AreaOfResponsibilityExpression>(o => o.NodePropertyDefinition_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<GraphicViewPropertyData> PropertyDefinitionGraphicViewPropertyDatas
        {
            get { return GetCollection<GraphicViewPropertyData>(o => o.PropertyDefinition_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<NodePropertyData> PropertyDefinitionNodePropertyDatas
        {
            get { return GetCollection<NodePropertyData>(o => o.PropertyDefinition_fk); }
        }
        #endregion

    }
}
