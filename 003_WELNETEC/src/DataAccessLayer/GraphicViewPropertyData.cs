/*
 * Entity holding one property value for a graphic view, linking a GraphicView row to a
 * NodePropertyDefinition row with a string Value and an IntValue. Both foreign keys are plain int,
 * so every row needs a view and a definition. GraphicView's keys, by contrast, are nullable.
 * Refresh merges a freshly loaded copy property by property.
 */
using Solrovia.Unison.Abstractions.Interfaces;

using NeoLinq;

using System.Runtime.Serialization;


namespace WELNETEC.DataAccessLayer;

    [DataContract]
    public class GraphicViewPropertyData : WelnetecEntity, IGraphicViewPropertyData, INodePropertyData
    {
        #region member vars
        private long _createVersion;
        private int _graphicView_fk;
        private int? _intValue;
        private bool _isDeleted;
        private int _pk;
        private int _propertyDefinition_fk;
        private string _value;
        private long _version;
        private GraphicView _graphicViewRef;
        private NodePropertyDefinition _propertyDefinitionRef;
        #endregion

        /// <summary>
        /// A property takes the fresh value only when NeoCompare.Compare of its current and
        /// original values returns true. In auto-sync mode only CreateVersion, IntValue, Pk and
        /// Version are merged, while Value, IsDeleted and both foreign keys wait for a full
        /// refresh.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            var originalObject = (GraphicViewPropertyData)originalEntity;
            var freshObject = (GraphicViewPropertyData)freshEntity;
            if (NeoCompare.Compare(CreateVersion, originalObject.CreateVersion)) CreateVersion = freshObject.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(GraphicView_fk, originalObject.GraphicView_fk)) GraphicView_fk = freshObject.GraphicView_fk;
            if (NeoCompare.Compare(IntValue, originalObject.IntValue)) IntValue = freshObject.IntValue;
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalObject.IsDeleted)) IsDeleted = freshObject.IsDeleted;
            if (NeoCompare.Compare(Pk, originalObject.Pk)) Pk = freshObject.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(PropertyDefinition_fk, originalObject.PropertyDefinition_fk)) PropertyDefinition_fk = freshObject.PropertyDefinition_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(Value, originalObject.Value)) Value = freshObject.Value;
            if (NeoCompare.Compare(Version, originalObject.Version)) Version = freshObject.Version;
        }

        [DataMember]
        public long CreateVersion { get => _createVersion; private set => SetProperty(ref _createVersion, value); }

        /// <summary>
        /// Shares _graphicView_fk and _graphicViewRef with the GraphicView reference property, as
        /// PropertyDefinition_fk does with its own pair.
        /// </summary>
        [DataMember]
        public int GraphicView_fk { get => GetForeignKey(ref _graphicView_fk, _graphicViewRef); set => SetForeignKey(ref _graphicView_fk, value, ref _graphicViewRef); }

        /// <summary>
        /// Private setter, so IntValue changes only through Refresh; writing Value in this class
        /// leaves it untouched.
        /// </summary>
        [DataMember]
        public int? IntValue { get => _intValue; private set => SetProperty(ref _intValue, value); }

        [DataMember]
        public bool IsDeleted { get => _isDeleted; private set => SetProperty(ref _isDeleted, value); }

        [DataMember]
        public int Pk { get => _pk; private set => SetProperty(ref _pk, value); }

        [DataMember]
        public int PropertyDefinition_fk { get => GetForeignKey(ref _propertyDefinition_fk, _propertyDefinitionRef); set => SetForeignKey(ref _propertyDefinition_fk, value, ref _propertyDefinitionRef); }

        [DataMember]
        public string Value { get => _value; set => SetProperty(ref _value, value); }

        [DataMember]
        public long Version { get => _version; private set => SetProperty(ref _version, value); }

        public GraphicView GraphicView { get => GetReference(ref _graphicViewRef, _graphicView_fk); set => SetReference(ref _graphicViewRef, value, ref _graphicView_fk); }
        public NodePropertyDefinition PropertyDefinition { get => GetReference(ref _propertyDefinitionRef, _propertyDefinition_fk); set => SetReference(ref _propertyDefinitionRef, value, ref _propertyDefinition_fk); }

        /// <summary>
        /// The base class reads the key from the field but writes it through Pk.
        /// </summary>
        protected override int EntityId { get => _pk; set => Pk = value; }

    }// end GraphicViewPropertyData
