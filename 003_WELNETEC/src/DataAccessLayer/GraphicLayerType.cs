/*
 * Holds one named graphic layer type as a serializable entity on the WelnetecEntity base: a name,
 * a key, create and current version numbers, and a deletion flag. Only Name has a public setter.
 * Refresh merges values from a fresh copy of the entity against the original copy.
 */
using System;
using System.Runtime.Serialization;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class GraphicLayerType : WelnetecEntity,	
Solrovia.Unison.Abstractions.Interfaces.IGraphicLayerType    {
        private long _createVersion;
        private bool _isDeleted;
        /// <summary>
        /// _name starts as string.Empty, so it reads "" rather than null before it is assigned.
        /// </summary>
        private string _name = string.Empty;
        private int _pk;
        private long _version;

        #region Overrides of WelnetecEntity

        protected override int EntityId
        {
	        get { return _pk; }
	        // The setter goes through the private Pk setter so the change reaches SetProperty; the
	        // getter reads _pk straight from the field.
	        set { Pk = value; }
        }

        /// <summary>
        /// Name and IsDeleted are refreshed only when bAutoSyncOnly is false, while CreateVersion,
        /// Pk and Version are checked in both modes. Each one takes the fresh value when
        /// NeoCompare.Compare(current, original) returns true.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // These casts throw InvalidCastException for another entity type. A null argument
            // fails at the first property read.
            var originalObject = (GraphicLayerType)originalEntity;
            var freshObject = (GraphicLayerType)freshEntity;

	        if (NeoCompare.Compare(CreateVersion, originalObject.CreateVersion)) CreateVersion = freshObject.CreateVersion;
	        if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalObject.IsDeleted)) IsDeleted = freshObject.IsDeleted;
	        if (!bAutoSyncOnly && NeoCompare.Compare(Name, originalObject.Name)) Name = freshObject.Name;
	        if (NeoCompare.Compare(Pk, originalObject.Pk)) Pk = freshObject.Pk;
	        if (NeoCompare.Compare(Version, originalObject.Version)) Version = freshObject.Version;
        }

        #endregion
        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set
            {
                SetProperty(ref _createVersion, value, "CreateVersion");
            }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set
            {
                SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }

        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                SetProperty(ref _name, value, "Name");
            }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            // Pk can be written only inside this class, through EntityId and Refresh, or by
            // DataContract deserialization.
            private set
            {
                SetProperty(ref _pk, value, "Pk");
            }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set
            {
                SetProperty(ref _version, value, "Version");
            }
        }
    }
}
