/*
 * Describes one parameter of a Method: its name, data type, default value and identifier, with a
 * deleted flag and create and current versions. The owning method is kept both as the key
 * Method_fk and as a reference object, and both fields are passed together to the base foreign-key
 * and reference helpers. Child collections of action and call parameters are found through their
 * MethodParamDesc_fk. The table extension at the end returns a method's descriptors that are not
 * deleted.
 */
using System.Data.Linq.Mapping;
using System.Linq;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class MethodParamDesc : WelnetecEntity, IParamDescObject, Solrovia.Unison.Abstractions.Interfaces.IMethodParamDesc
    {
        private long _createVersion;
        private ParamDescType _dataType;
        private int _descID;
        private bool _isDeleted;
        private int _method_fk;
        private int _pk;
        private long _version;
        private Method _methodRef;
        
        #region INamedObject

        #endregion

        #region NeoLinq.IContextEntity

        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// CreateVersion, Pk and Version are checked whatever bAutoSyncOnly is. The other fields
        /// are checked only when bAutoSyncOnly is false, each copying the fresh value when
        /// NeoCompare.Compare of the current and original values returns true.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            MethodParamDesc original = (MethodParamDesc)originalEntity;
            MethodParamDesc fresh = (MethodParamDesc)freshEntity;

            if (NeoCompare.Compare(this.CreateVersion, original.CreateVersion))
            {
                this.CreateVersion = fresh.CreateVersion;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.DataType, original.DataType))
            {
                this.DataType = fresh.DataType;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.DefaultValue, original.DefaultValue))
            {
                this.DefaultValue = fresh.DefaultValue;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.DescID, original.DescID))
            {
                this.DescID = fresh.DescID;
            }
            // IsDeleted has a private setter, so within this class only Refresh assigns it.
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, original.IsDeleted))
            {
                this.IsDeleted = fresh.IsDeleted;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Method_fk, original.Method_fk))
            {
                this.Method_fk = fresh.Method_fk;
            }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Name, original.Name))
            {
                this.Name = fresh.Name;
            }
            if (NeoCompare.Compare(this.Pk, original.Pk))
            {
                this.Pk = fresh.Pk;
            }
            if (NeoCompare.Compare(this.Version, original.Version))
            {
                this.Version = fresh.Version;
            }
        }
        #endregion
        #region Serialized Properties
        [DataMember] public long CreateVersion { get { return _createVersion; } private set { base.SetProperty(ref _createVersion, value); } }
        [DataMember] public ParamDescType DataType { get { return _dataType; } set { base.SetProperty(ref _dataType, value); } }

        #region VARIABLES

        /// <summary>
        /// These start empty, so a new descriptor has an empty rather than null name and default
        /// value.
        /// </summary>
        private string _defaultValue = string.Empty;

        private string _name = string.Empty;

        #endregion

        [DataMember] public string DefaultValue { get { return _defaultValue; } set { base.SetProperty(ref _defaultValue, value); } }
        [DataMember] public int DescID { get { return _descID; } set { base.SetProperty(ref _descID, value); } }
        [DataMember] public bool IsDeleted { get { return _isDeleted; } private set { base.SetProperty(ref _isDeleted, value); } }
        /// <summary>
        /// The getter obtains the key through GetForeignKey together with _methodRef. The setter
        /// passes the key field, the reference field and the property name to SetForeignKey, so key
        /// and reference are handled in one call.
        /// </summary>
        [DataMember] public int Method_fk { get { return GetForeignKey(ref _method_fk, _methodRef); } set { SetForeignKey(ref _method_fk, value, ref _methodRef, "Method_fk"); } }
        [DataMember] public string Name { get { return _name; } set { base.SetProperty(ref _name, value); } }
        [DataMember] public int Pk { get { return _pk; } private set { base.SetProperty(ref _pk, value); } }
        [DataMember] public long Version { get { return _version; } private set { base.SetProperty(ref _version, value); } }
        #endregion
        #region Reference Properties

        #endregion
        #region Children
        /// <summary>
        /// Children are excluded from serialization. Each collection is built by GetCollection from
        /// a selector on the child's MethodParamDesc_fk.
        /// </summary>
        [IgnoreDataMember] public NeoEntityCollection<AlarmActionParam> AlarmActionParams { get { return GetCollection<AlarmActionParam>(o => o.MethodParamDesc_fk); } }
        [IgnoreDataMember] public NeoEntityCollection<AutoActionParam> AutoActionParams { get { return GetCollection<AutoActionParam>(o => o.MethodParamDesc_fk); } }
        [IgnoreDataMember] public NeoEntityCollection<GraphicObjectActionParam> GraphicObjectActionParams { get { return GetCollection<GraphicObjectActionParam>(o => o.MethodParamDesc_fk); } }
        [IgnoreDataMember] public NeoEntityCollection<MethodCallParam> MethodCallParams { get { return GetCollection<MethodCallParam>(o => o.MethodParamDesc_fk); } }
        /// <summary>
        /// Unlike MethodCallLog.Method, this one can be assigned. SetReference receives both
        /// _methodRef and _method_fk.
        /// </summary>
        public Method Method {
            get {
                return GetReference(ref _methodRef, _method_fk);
            } 
            set {
                SetReference(ref _methodRef, value, ref _method_fk, "Method"); 
            }
        }
        #endregion
    }
}

namespace WELNETEC.DataAccessLayer
{
    public static class MethodParamDescTableExtensions
    {
        /// <summary>
        /// Queries the context's MethodParamDescs rather than pTable itself, keeping rows whose
        /// Method_fk equals pMethod.Pk and whose IsDeleted is false. If pMethod itself is deleted,
        /// the filter is false for every row. For example, a method with Pk 7 and IsDeleted true
        /// yields nothing, even when rows with Method_fk 7 exist. The query is deferred until it is
        /// enumerated.
        /// </summary>
        public static System.Linq.IQueryable<MethodParamDesc> GetMethodParamDescs(this DatastoreTable<MethodParamDesc> pTable, Method pMethod)
        {
            return pTable.Context.MethodParamDescs.Where(desc => desc.Method_fk == pMethod.Pk && !desc.IsDeleted && !pMethod.IsDeleted);
        }
    }
}
