/*
 * Entity for an action attached to a graphic object: its trigger code, flags, delay and
 * confirmation setting, plus foreign keys to a graphic object, a method and a node. It also serves
 * as a method action whose parameters live in GraphicObjectActionParams rows keyed by Action_fk.
 * Parameter reads are LINQ queries on the WELNETEC4Main context, and writes go through the
 * SpSetGraphicObjectActionParam call. Both are keyed by Pk, so the entity needs its key before
 * either is used. Refresh merges a freshly loaded copy into this instance, and each foreign key
 * shares its pair of backing fields with its reference property.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;


namespace WELNETEC.DataAccessLayer;

    [DataContract]
    public class GraphicObjectAction : WelnetecEntity, IMethodAction, IPPageObject, IGraphicObjectAction, IDatastoreEntity
    {
        #region Private Vars
        private Node m_pRealNode = null;    // if this is a template method this will be the real underlying node
        private Solrovia.Unison.Abstractions.Enums.ActionFlags _actionFlags;
        private long _createVersion;
        private int _delaySeconds;
        private int _graphicObject_fk;
        private bool _isDeleted;
        private int _method_fk;
        private string _name = string.Empty;
        private int _node_fk;
        private int _pk;
        private bool _requireConfirmation;
        private Solrovia.Unison.Abstractions.Enums.GraphicActionTriggerCode _triggerCode;
        private long _version;
        private GraphicObject _graphicObjectRef;
        private Method _methodRef;
        private Node _nodeRef;
        #endregion

        public int GetPk() { return Pk; }
        /// <summary>
        /// True when at least one parameter row for this action is not soft-deleted, so an action
        /// whose rows are all marked IsDeleted reports false.
        /// </summary>
        public bool HasPPageData(WELNETEC4Main pDB)
        {
            return pDB.GraphicObjectActionParams
                .Where(p => (p.Action_fk == Pk) && (p.IsDeleted == false))
                .Any();
        }

        /// <summary>
        /// Projects each live parameter row to a ParamData with the DescID of its MethodParamDesc
        /// and the stored string Value. ToList runs the query at once, so the returned list does
        /// not follow later table changes.
        /// </summary>
        public IEnumerable<ParamData> GetParams(WELNETEC4Main pDB)
        {
            return pDB.GraphicObjectActionParams.Where(p => (p.Action_fk == Pk) && (p.IsDeleted == false))
                .Select(p => new ParamData { DescID = p.MethodParamDesc.DescID, Value = p.Value }).ToList();
        }


        // Property In IMethodAction
        public bool IsTemplate { get; set; } = false;
        /// <summary>
        /// A template action reports the node set through this property, and any other action
        /// reports the node referenced by Node_fk. The setter always writes the template node, so
        /// assigning it on a non-template action leaves the getter's result unchanged until
        /// IsTemplate becomes true.
        /// </summary>
        public Node CurrentNode
        {
            get
            {
                return this.IsTemplate ? m_pRealNode : this.Node;
            }
            set { m_pRealNode = value; }
        }

        public System.Collections.Generic.List<Node> Nodes { get; set; }

        /// <summary>
        /// True when the action shares at least one bit with eFlags, not only when it has all of
        /// them. With ActionFlags bits 0b0101, passing 0b0110 gives 0b0100 &gt; 0 and true, while
        /// passing 0b0010 gives 0 and false.
        /// </summary>
        public bool SupportFlags(ActionFlags eFlags)
        {
            return (this.ActionFlags & eFlags) > 0;
        }

        // Method in IMethodAction
        public System.Collections.Generic.IEnumerable<IParamDescObject> GetParamDescs(WELNETEC4Main pDB)
        {
            // Reads the parameter descriptions of the Method resolved from Method_fk and converts
            // the list to the interface type this method returns.
            return WELNETEC.Support.Tools.ConvertList<MethodParamDesc, IParamDescObject>(
            MethodParamDescTableExtensions.GetMethodParamDescs(pDB.MethodParamDescs, this.Method));
        }

        /// <summary>
        /// Writes the value through the context's stored procedure call rather than through the
        /// ActionGraphicObjectActionParams collection, keyed by this action's Pk and the
        /// description ID.
        /// </summary>
        public void SetParam(WELNETEC4Main pDB, int iDescID, string strValue)
        {
            pDB.SpSetGraphicObjectActionParam(Pk, iDescID, strValue);
        }

        public PPageData<T> GetPropertyPageData<T>(WELNETEC4Main pDB) where T : struct
        {
            return PPageData<T>.Create(pDB, this);
        }

        public string GetPPageURL(WELNETEC4Main pDB)
        {
            if (this.Method.HasPPage)
                return this.Method.PPageURL;
            return string.Empty;
        }

        /// <summary>
        /// Builds a new PPageReportLink on every read, so two reads give distinct instances.
        /// </summary>
        public PPageReportLink ReportLink { get { return new PPageReportLink(this); } }

        /// <summary>
        /// Each property takes the fresh value only when NeoCompare.Compare of its current value
        /// and the original snapshot returns true. With bAutoSyncOnly set, only CreateVersion, Pk
        /// and Version are merged, and every other property keeps its current value.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            var originalObject = (GraphicObjectAction)originalEntity;
            var freshObject = (GraphicObjectAction)freshEntity;
            if (!bAutoSyncOnly && NeoCompare.Compare(ActionFlags, originalObject.ActionFlags)) ActionFlags = freshObject.ActionFlags;
            if (NeoCompare.Compare(CreateVersion, originalObject.CreateVersion)) CreateVersion = freshObject.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(DelaySeconds, originalObject.DelaySeconds)) DelaySeconds = freshObject.DelaySeconds;
            if (!bAutoSyncOnly && NeoCompare.Compare(GraphicObject_fk, originalObject.GraphicObject_fk)) GraphicObject_fk = freshObject.GraphicObject_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(IsDeleted, originalObject.IsDeleted)) IsDeleted = freshObject.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(Method_fk, originalObject.Method_fk)) Method_fk = freshObject.Method_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(Name, originalObject.Name)) Name = freshObject.Name;
            if (!bAutoSyncOnly && NeoCompare.Compare(Node_fk, originalObject.Node_fk)) Node_fk = freshObject.Node_fk;
            if (NeoCompare.Compare(Pk, originalObject.Pk)) Pk = freshObject.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(RequireConfirmation, originalObject.RequireConfirmation)) RequireConfirmation = freshObject.RequireConfirmation;
            if (!bAutoSyncOnly && NeoCompare.Compare(TriggerCode, originalObject.TriggerCode)) TriggerCode = freshObject.TriggerCode;
            if (NeoCompare.Compare(Version, originalObject.Version)) Version = freshObject.Version;
        }

        [DataMember]
        public Solrovia.Unison.Abstractions.Enums.ActionFlags ActionFlags { get => _actionFlags; set => SetProperty(ref _actionFlags, value); }

        [DataMember]
        public long CreateVersion { get => _createVersion; private set => SetProperty(ref _createVersion, value); }

        [DataMember]
        public int DelaySeconds { get => _delaySeconds; set => SetProperty(ref _delaySeconds, value); }

        /// <summary>
        /// Shares _graphicObject_fk and _graphicObjectRef with the GraphicObject reference
        /// property, so setting either side goes through helpers given both fields; Method_fk and
        /// Node_fk follow the same pattern.
        /// </summary>
        [DataMember]
        public int GraphicObject_fk { get => GetForeignKey(ref _graphicObject_fk, _graphicObjectRef); set => SetForeignKey(ref _graphicObject_fk, value, ref _graphicObjectRef); }

        [DataMember]
        public bool IsDeleted { get => _isDeleted; private set => SetProperty(ref _isDeleted, value); }

        [DataMember]
        public int Method_fk { get => GetForeignKey(ref _method_fk, _methodRef); set => SetForeignKey(ref _method_fk, value, ref _methodRef); }

        [DataMember]
        public string Name { get => _name; set => SetProperty(ref _name, value); }

        [DataMember]
        public int Node_fk { get => GetForeignKey(ref _node_fk, _nodeRef); set => SetForeignKey(ref _node_fk, value, ref _nodeRef); }

        /// <summary>
        /// Assigned only through EntityId or Refresh, and every parameter query and stored
        /// procedure call in this class is keyed by it.
        /// </summary>
        [DataMember]
        public int Pk { get => _pk; private set => SetProperty(ref _pk, value); }

        [DataMember]
        public bool RequireConfirmation { get => _requireConfirmation; set => SetProperty(ref _requireConfirmation, value); }

        [DataMember]
        public Solrovia.Unison.Abstractions.Enums.GraphicActionTriggerCode TriggerCode { get => _triggerCode; set => SetProperty(ref _triggerCode, value); }

        [DataMember]
        public long Version { get => _version; private set => SetProperty(ref _version, value); }

        public GraphicObject GraphicObject { get => GetReference(ref _graphicObjectRef, _graphicObject_fk); set => SetReference(ref _graphicObjectRef, value, ref _graphicObject_fk); }
        public Method Method { get => GetReference(ref _methodRef, _method_fk); set => SetReference(ref _methodRef, value, ref _method_fk); }
        public Node Node { get => GetReference(ref _nodeRef, _node_fk); set => SetReference(ref _nodeRef, value, ref _node_fk); }

        /// <summary>
        /// Not part of the data contract; built by the base class from GraphicObjectActionParam
        /// rows linked through Action_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<GraphicObjectActionParam> ActionGraphicObjectActionParams { get => GetCollection<GraphicObjectActionParam>(o => o.Action_fk); }

        /// <summary>
        /// The base class reads the key straight from the field but writes it through Pk, so
        /// assigning the key goes through SetProperty like any other change.
        /// </summary>
        protected override int EntityId { get => _pk; set => Pk = value; }

    }// end GraphicObjectAction
