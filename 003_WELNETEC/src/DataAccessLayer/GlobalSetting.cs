/*
 * Stores one global setting as a pair of a GlobalSettingID enum value and a string value, as a
 * serializable entity on the WelnetecEntity base. It has no foreign keys, so every property goes
 * through SetProperty with its own name. Refresh pulls values from a fresh copy of the entity when
 * they compare true against the original.
 */
using System;
using System.Runtime.Serialization;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class GlobalSetting : WelnetecEntity,	
Solrovia.Unison.Abstractions.Interfaces.IGlobalSetting    {
        private long _createVersion;
        private bool _isDeleted;
        private int _pk;
        private Solrovia.Unison.Abstractions.Enums.GlobalSettingID _settingID;
        /// <summary>
        /// _value starts as string.Empty, so a new setting reads "" until it is assigned.
        /// </summary>
        private string _value = string.Empty;
        private long _version;

        #region Overrides of WelnetecEntity

        protected override int EntityId
        {
	        get { return _pk; }
	        // The setter uses the private Pk setter so the change goes through SetProperty, while
	        // the getter reads _pk directly.
	        set { Pk = value; }
        }

        /// <summary>
        /// Each value is replaced by the fresh one only when NeoCompare.Compare(current, original)
        /// returns true. When bAutoSyncOnly is true, SettingID, Value and IsDeleted are skipped
        /// before Compare is reached, so only CreateVersion, Pk and Version can change.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // Passing any other entity type throws InvalidCastException at these casts. A null
            // argument fails at the first property read.
            var originalObject = (GlobalSetting)originalEntity;
            var freshObject = (GlobalSetting)freshEntity;

	        if (NeoCompare.Compare(CreateVersion, originalObject.CreateVersion)) CreateVersion = freshObject.CreateVersion;
	        if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalObject.IsDeleted)) IsDeleted = freshObject.IsDeleted;
	        if (NeoCompare.Compare(Pk, originalObject.Pk)) Pk = freshObject.Pk;
	        if (!bAutoSyncOnly && NeoCompare.Compare(SettingID, originalObject.SettingID)) SettingID = freshObject.SettingID;
	        if (!bAutoSyncOnly && NeoCompare.Compare(Value, originalObject.Value)) Value = freshObject.Value;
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
            // The private setter means callers cannot mark a setting deleted. Only Refresh, the
            // class itself, or DataContract deserialization changes it.
            private set
            {
                SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set
            {
                SetProperty(ref _pk, value, "Pk");
            }
        }

        [DataMember]
        public Solrovia.Unison.Abstractions.Enums.GlobalSettingID SettingID
        {
            get { return _settingID; }
            set
            {
                SetProperty(ref _settingID, value, "SettingID");
            }
        }

        [DataMember]
        public string Value
        {
            get { return _value; }
            set
            {
                SetProperty(ref _value, value, "Value");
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
