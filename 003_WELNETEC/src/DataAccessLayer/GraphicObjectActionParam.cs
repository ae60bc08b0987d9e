/*
 * Holds one string parameter value for a GraphicObjectAction, tied to the MethodParamDesc that
 * describes it, as a serializable entity on the WelnetecEntity base. Each link is a key field plus
 * a cached reference field. The Action_fk and MethodParamDesc_fk properties and the Action and
 * MethodParamDesc navigation properties pass the same pairs to the base's SetForeignKey and
 * SetReference, so either side can be set. Refresh copies values from a fresh copy of the entity
 * where they compare true against the original copy.
 */
using System;
using System.Runtime.Serialization;
using NeoLinq;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class GraphicObjectActionParam : WelnetecEntity,	
Solrovia.Unison.Abstractions.Interfaces.IGraphicObjectActionParam    {
        /// <summary>
        /// _action_fk pairs with _actionRef and _methodParamDesc_fk pairs with _methodParamDescRef.
        /// Both fields of a pair must stay together, because every accessor hands both to the base.
        /// </summary>
        private int _action_fk;
        private long _createVersion;
        private bool _isDeleted;
        private int _methodParamDesc_fk;
        private int _pk;
        /// <summary>
        /// _value starts as string.Empty, so an unassigned parameter reads "".
        /// </summary>
        private string _value = string.Empty;
        private long _version;
        private GraphicObjectAction _actionRef;
        private MethodParamDesc _methodParamDescRef;

        #region Overrides of WelnetecEntity

        protected override int EntityId
        {
	        get { return _pk; }
	        // The setter goes through the private Pk setter so the change reaches SetProperty; the
	        // getter reads the field directly.
	        set { Pk = value; }
        }

        /// <summary>
        /// A fresh value is taken only where NeoCompare.Compare(current, original) returns true.
        /// With bAutoSyncOnly true, both foreign keys, Value and IsDeleted short-circuit out,
        /// leaving only CreateVersion, Pk and Version. For example, a different Action_fk on the
        /// server is ignored in that mode.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            // Another entity type throws InvalidCastException here. A null argument fails at the
            // first property read.
            var originalObject = (GraphicObjectActionParam)originalEntity;
            var freshObject = (GraphicObjectActionParam)freshEntity;

	        if (!bAutoSyncOnly && NeoCompare.Compare(Action_fk, originalObject.Action_fk)) Action_fk = freshObject.Action_fk;
	        if (NeoCompare.Compare(CreateVersion, originalObject.CreateVersion)) CreateVersion = freshObject.CreateVersion;
	        if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalObject.IsDeleted)) IsDeleted = freshObject.IsDeleted;
	        if (!bAutoSyncOnly && NeoCompare.Compare(MethodParamDesc_fk, originalObject.MethodParamDesc_fk)) MethodParamDesc_fk = freshObject.MethodParamDesc_fk;
	        if (NeoCompare.Compare(Pk, originalObject.Pk)) Pk = freshObject.Pk;
	        if (!bAutoSyncOnly && NeoCompare.Compare(Value, originalObject.Value)) Value = freshObject.Value;
	        if (NeoCompare.Compare(Version, originalObject.Version)) Version = freshObject.Version;
        }

        #endregion
        [DataMember]
        public int Action_fk
        {
            get
            {
                // The returned key comes from GetForeignKey given both _action_fk and _actionRef,
                // so it is not necessarily the raw field value.
                return GetForeignKey(ref _action_fk, _actionRef);
            }
            set
            {
                SetForeignKey(ref _action_fk, value, ref _actionRef, "Action_fk");
            }
        }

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
        /// Action and MethodParamDesc lack DataMember, so DataContractSerializer sends only the two
        /// _fk keys and not the referenced objects.
        /// </summary>
        public GraphicObjectAction Action
        {
            // The getter passes the raw _action_fk field, not the Action_fk property, to
            // GetReference.
            get { return GetReference(ref _actionRef, _action_fk); }
            set { SetReference(ref _actionRef, value, ref _action_fk, "Action"); }
        }

        public MethodParamDesc MethodParamDesc
        {
            get { return GetReference(ref _methodParamDescRef, _methodParamDesc_fk); }
            set { SetReference(ref _methodParamDescRef, value, ref _methodParamDesc_fk, "MethodParamDesc"); }
        }
    }
}
