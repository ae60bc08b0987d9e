/*
 * Holds one string argument of a MethodCall, tied to the MethodParamDesc that describes it, as a
 * serializable entity on the WelnetecEntity base. Each link is kept as a key field plus a cached
 * reference field. The MethodCall_fk and MethodParamDesc_fk properties and the MethodCall and
 * MethodParamDesc navigation properties pass those same pairs to the base's SetForeignKey and
 * SetReference, so either side can set the link. Refresh takes values from a fresh copy of the
 * entity where they compare true against the original.
 */
using System;
using System.Runtime.Serialization;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class MethodCallParam : WelnetecEntity,	
Solrovia.Unison.Abstractions.Interfaces.IMethodCallParam    {
        private long _createVersion;
        private bool _isDeleted;
        /// <summary>
        /// _methodCall_fk pairs with _methodCallRef and _methodParamDesc_fk pairs with
        /// _methodParamDescRef. Each accessor hands a whole pair to the base, so the two fields
        /// must not be written separately.
        /// </summary>
        private int _methodCall_fk;
        private int _methodParamDesc_fk;
        private int _pk;
        /// <summary>
        /// _value starts as string.Empty, so an unassigned argument reads "".
        /// </summary>
        private string _value = string.Empty;
        private long _version;
        private MethodCall _methodCallRef;
        private MethodParamDesc _methodParamDescRef;

        #region Overrides of WelnetecEntity

        protected override int EntityId
        {
	        get { return _pk; }
	        // The setter routes through the private Pk setter so SetProperty sees the change; the
	        // getter reads the field directly.
	        set { Pk = value; }
        }

        /// <summary>
        /// A fresh value replaces the local one only when NeoCompare.Compare(current, original)
        /// returns true. With bAutoSyncOnly true, the two foreign keys, Value and IsDeleted
        /// short-circuit out, leaving only CreateVersion, Pk and Version. For example, a changed
        /// Value is not picked up in that mode.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // Another entity type throws InvalidCastException here. A null argument fails at the
            // first property read.
            var originalObject = (MethodCallParam)originalEntity;
            var freshObject = (MethodCallParam)freshEntity;

	        if (NeoCompare.Compare(CreateVersion, originalObject.CreateVersion)) CreateVersion = freshObject.CreateVersion;
	        if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalObject.IsDeleted)) IsDeleted = freshObject.IsDeleted;
	        if (!bAutoSyncOnly && NeoCompare.Compare(MethodCall_fk, originalObject.MethodCall_fk)) MethodCall_fk = freshObject.MethodCall_fk;
	        if (!bAutoSyncOnly && NeoCompare.Compare(MethodParamDesc_fk, originalObject.MethodParamDesc_fk)) MethodParamDesc_fk = freshObject.MethodParamDesc_fk;
	        if (NeoCompare.Compare(Pk, originalObject.Pk)) Pk = freshObject.Pk;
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
            private set
            {
                SetProperty(ref _isDeleted, value, "IsDeleted");
            }
        }

        [DataMember]
        public int MethodCall_fk
        {
            get
            {
                // The result comes from GetForeignKey given both _methodCall_fk and
                // _methodCallRef, so it may differ from the raw field.
                return GetForeignKey(ref _methodCall_fk, _methodCallRef);
            }
            set
            {
                SetForeignKey(ref _methodCall_fk, value, ref _methodCallRef, "MethodCall_fk");
            }
        }

        [DataMember]
        public int MethodParamDesc_fk
        {
            get
            {
                return GetForeignKey(ref _methodParamDesc_fk, _methodParamDescRef);
            }
            set
            {
                SetForeignKey(ref _methodParamDesc_fk, value, ref _methodParamDescRef, "MethodParamDesc_fk");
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

        /// <summary>
        /// MethodCall and MethodParamDesc have no DataMember attribute, so DataContractSerializer
        /// sends only the two keys, not the referenced objects.
        /// </summary>
        public MethodCall MethodCall
        {
            // The getter passes the raw _methodCall_fk field, not the MethodCall_fk property, to
            // GetReference.
            get { return GetReference(ref _methodCallRef, _methodCall_fk); }
            set { SetReference(ref _methodCallRef, value, ref _methodCall_fk, "MethodCall"); }
        }

        public MethodParamDesc MethodParamDesc
        {
            get { return GetReference(ref _methodParamDescRef, _methodParamDesc_fk); }
            set { SetReference(ref _methodParamDescRef, value, ref _methodParamDesc_fk, "MethodParamDesc"); }
        }
    }
}
