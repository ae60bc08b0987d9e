/*
 * Describes a method that a device type offers: its number within the device type, its flags, its
 * designer group and an optional property-page URL, along with collections of the rows that refer
 * to it. It answers the descriptor side of IPPageObject only. Members that need per-call parameter
 * values throw NotSupportedException, since those values are kept on MethodCall.
 * MethodTableExtensions adds lookups on the Method table: reserved methods are found by the
 * reserved driver's DeviceTypeID with deleted rows excluded, and lookups by ID go to the context's
 * method cache.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Only DataMember properties are serialized; the navigation references and the
    /// IgnoreDataMember collections are left out.
    /// </summary>
    [DataContract]
    public class Method : WelnetecEntity, IPPageObject, IMethod
    {
        private long _createVersion;
        private int _deviceType_fk;
        private int _icon_fk;
        private bool _isDeleted;
        private MethodFlags _methodFlags;
        private int _methodID;
        private int _pk;
        private int? _queueID;
        private long _version;
        private DeviceType _deviceTypeRef;
        private Icon _iconRef;
        /// <summary>
        /// These strings start as empty rather than null, so HasPPage and DesignerGroupPrefix can
        /// be read on a new instance without a null string.
        /// </summary>
        private string _designerGroup = string.Empty;
        private string _name = string.Empty;
        private string _pPageURL = string.Empty;

        /// <summary>
        /// Only an exact empty string counts as no page, so a null URL also yields true.
        /// </summary>
        public bool HasPPage
        {
            get { return this.PPageURL != string.Empty; }
        }

        /// <summary>
        /// Splits on space, pipe or period. With fewer than two parts the whole group is returned;
        /// otherwise only the first part is. For example, "Doors|Main" gives "Doors", "Doors" gives
        /// "Doors", and "|Main" gives an empty string because the first part is empty.
        /// </summary>
        public string DesignerGroupPrefix
        {
            get 
            {
                string[] parts = this.DesignerGroup.Split(new char[] { ' ', '|', '.' });
                return parts.Length < 2 ? this.DesignerGroup : parts[0];
            }
        }

        /// <summary>
        /// True when any bit of eFlags is also set in MethodFlags, not only when all are. For
        /// example, testing A|C against flags A|B returns true, while passing no flags returns
        /// false.
        /// </summary>
        public bool SupportFlags(MethodFlags eFlags)
        {
            return (this.MethodFlags & eFlags) > 0;
        }

        public int GetPk()
        {
            return Pk;
        }

        /// <summary>
        /// Passes this Method directly; MethodCall.GetParamDescs reaches the same query through its
        /// Method reference.
        /// </summary>
        public IEnumerable<IParamDescObject> GetParamDescs(WELNETEC4Main pDB)
        {
            return Support.Tools.ConvertList<MethodParamDesc, IParamDescObject>(
                pDB.MethodParamDescs.GetMethodParamDescs(this));
        }

        /// <summary>
        /// Page data here is built from descriptors alone, with no stored values, because a Method
        /// has no parameter values of its own.
        /// </summary>
        public PPageData<T> GetPropertyPageData<T>(WELNETEC4Main pDB) where T : struct
        {
            return new PPageData<T>(pDB, GetParamDescs(pDB));
        }

        /// <summary>
        /// GetParams, SetParam and HasPPageData throw on a Method, so code holding an IPPageObject
        /// must not call them unless it knows the object is a MethodCall. GetParams is implemented
        /// explicitly and is reachable only through the interface.
        /// </summary>
        IEnumerable<ParamData> IPPageObject.GetParams(WELNETEC4Main pDB)
        {
            throw new NotSupportedException();
        }

        public void SetParam(WELNETEC4Main pDB, int iDescID, string strValue)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the URL as stored even when it is empty; MethodCall checks HasPPage first.
        /// </summary>
        public string GetPPageURL(WELNETEC4Main pDB)
        {
            return this.PPageURL;
        }

        public bool HasPPageData(WELNETEC4Main pDB)
        {
            throw new NotSupportedException();
        }

        public PPageReportLink ReportLink
        {
            get { return new PPageReportLink(this); }
        }

        #region NeoEntity Implementation

        /// <summary>
        /// The setter goes through Pk so key changes pass through SetProperty.
        /// </summary>
        protected override int EntityId
        {
            get { return _pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// Follows the same merge rule as MethodCall.Refresh: CreateVersion, Pk and Version are
        /// always considered, and every other field is skipped when bAutoSyncOnly is set.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            Method pOriginalEntity = (Method)originalEntity;
            Method pFreshEntity = (Method)freshEntity;

            if (NeoCompare.Compare(this.CreateVersion, pOriginalEntity.CreateVersion)) { this.CreateVersion = pFreshEntity.CreateVersion; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.DesignerGroup, pOriginalEntity.DesignerGroup)) { this.DesignerGroup = pFreshEntity.DesignerGroup; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.DeviceType_fk, pOriginalEntity.DeviceType_fk)) { this.DeviceType_fk = pFreshEntity.DeviceType_fk; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Icon_fk, pOriginalEntity.Icon_fk)) { this.Icon_fk = pFreshEntity.Icon_fk; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, pOriginalEntity.IsDeleted)) { this.IsDeleted = pFreshEntity.IsDeleted; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.MethodFlags, pOriginalEntity.MethodFlags)) { this.MethodFlags = pFreshEntity.MethodFlags; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.MethodID, pOriginalEntity.MethodID)) { this.MethodID = pFreshEntity.MethodID; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Name, pOriginalEntity.Name)) { this.Name = pFreshEntity.Name; }
            if (NeoCompare.Compare(this.Pk, pOriginalEntity.Pk)) { this.Pk = pFreshEntity.Pk; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.PPageURL, pOriginalEntity.PPageURL)) { this.PPageURL = pFreshEntity.PPageURL; }
            if (!bAutoSyncOnly && NeoCompare.Compare(this.QueueID, pOriginalEntity.QueueID)) { this.QueueID = pFreshEntity.QueueID; }
            if (NeoCompare.Compare(this.Version, pOriginalEntity.Version)) { this.Version = pFreshEntity.Version; }
        }
        #endregion

        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set { SetProperty(ref _createVersion, value, "CreateVersion"); }
        }

        [DataMember]
        public string DesignerGroup
        {
            get { return _designerGroup; }
            set { SetProperty(ref _designerGroup, value, "DesignerGroup"); }
        }

        /// <summary>
        /// Both keys are non-nullable, so every method has a device type and an icon key.
        /// </summary>
        [DataMember]
        public int DeviceType_fk
        {
            get { return GetForeignKey<DeviceType>(ref _deviceType_fk, _deviceTypeRef); }
            set { SetForeignKey<DeviceType>(ref _deviceType_fk, value, ref _deviceTypeRef, "DeviceType_fk"); }
        }

        [DataMember]
        public int Icon_fk
        {
            get { return GetForeignKey<Icon>(ref _icon_fk, _iconRef); }
            set { SetForeignKey<Icon>(ref _icon_fk, value, ref _iconRef, "Icon_fk"); }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty(ref _isDeleted, value, "IsDeleted"); }
        }

        [DataMember]
        public MethodFlags MethodFlags
        {
            get { return _methodFlags; }
            set { SetProperty(ref _methodFlags, value, "MethodFlags"); }
        }

        /// <summary>
        /// MethodID is separate from Pk. GetReservedMethod compares MethodID, not Pk, with the
        /// integer value of the requested enum.
        /// </summary>
        [DataMember]
        public int MethodID
        {
            get { return _methodID; }
            set { SetProperty(ref _methodID, value, "MethodID"); }
        }

        [DataMember]
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value, "Name"); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty(ref _pk, value, "Pk"); }
        }

        [DataMember]
        public string PPageURL
        {
            get { return _pPageURL; }
            set { SetProperty(ref _pPageURL, value, "PPageURL"); }
        }

        [DataMember]
        public int? QueueID
        {
            get { return _queueID; }
            set { SetProperty(ref _queueID, value, "QueueID"); }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty(ref _version, value, "Version"); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<AlarmAction> AlarmActions
        {
            get { return GetCollection<AlarmAction>(o => o.Method_fk); }
        }

        /// <summary>
        /// AutoAction refers to a method in two ways: AutoActions gathers rows by Method_fk, while
        /// TriggerMethodAutoActions gathers them by TriggerMethod_fk.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AutoAction> AutoActions
        {
            get { return GetCollection<AutoAction>(o => o.Method_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<AutoAction> TriggerMethodAutoActions
        {
            get { return GetCollection<AutoAction>(o => o.TriggerMethod_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<GraphicObjectAction> GraphicObjectActions
        {
            get { return GetCollection<GraphicObjectAction>(o => o.Method_fk); }
        }

        public DeviceType DeviceType
        {
            get { return GetReference<DeviceType>(ref _deviceTypeRef, _deviceType_fk); }
            set { SetReference<DeviceType>(ref _deviceTypeRef, value, ref _deviceType_fk, "DeviceType"); }
        }

        public Icon Icon
        {
            get { return GetReference<Icon>(ref _iconRef, _icon_fk); }
            set { SetReference<Icon>(ref _iconRef, value, ref _icon_fk, "Icon"); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<MethodCall> MethodCalls
        {
            get { return GetCollection<MethodCall>(o => o.Method_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<MethodParamDesc> MethodParamDescs
        {
            get { return GetCollection<MethodParamDesc>(o => o.Method_fk); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<NodeTypeMethod> NodeTypeMethods
        {
            get { return GetCollection<NodeTypeMethod>(o => o.Method_fk); }
        }
    }
    
    public static class MethodTableExtensions
    {
        /// <summary>
        /// Matches a method that is not deleted, whose MethodID equals the enum's integer value and
        /// whose device type has the reserved driver's DeviceTypeID. It returns null when nothing
        /// matches.
        /// </summary>
        public static Method GetReservedMethod(this DatastoreTable<Method> pTable, Devices.Reserved.ReservedMethod eMethodID)
        {
            return pTable.Where(
                m => !m.IsDeleted && 
                    m.MethodID == Support.Tools.GetEnumValue(eMethodID) &&
                    m.DeviceType.DeviceTypeID == Solrovia.InternalDrivers.ReservedDriverId).FirstOrDefault();
        }

        /// <summary>
        /// Returns a deferred query, so callers can add filters or ordering before it runs.
        /// </summary>
        public static IQueryable<Method> GetReservedMethods(this DatastoreTable<Method> pTable)
        {
            return pTable.Where(
                m => m.DeviceType.DeviceTypeID == Solrovia.InternalDrivers.ReservedDriverId && !m.IsDeleted);
        }

        /// <summary>
        /// Converts the enum to its integer value and forwards to the int overload.
        /// </summary>
        public static Method GetMethodByID(this DatastoreTable<Method> pTable, DeviceType pDeviceType, Enum eMethodID)
        {
            return pTable.GetMethodByID(pDeviceType, Support.Tools.GetEnumValue(eMethodID));
        }

        /// <summary>
        /// Does not query the table; pTable only supplies the Context whose cache answers the
        /// lookup.
        /// </summary>
        public static Method GetMethodByID(this DatastoreTable<Method> pTable, DeviceType pDeviceType, int iMethodID)
        {
            return pTable.Context.GetCachedMethod(pDeviceType, iMethodID);
        }

        /// <summary>
        /// Compares the DeviceType reference and has no IsDeleted filter, so deleted methods are
        /// included, unlike the reserved-method queries.
        /// </summary>
        public static IQueryable<Method> GetMethodsByDeviceType(this DatastoreTable<Method> pTable, DeviceType pDeviceType)
        {
            return pTable.Where(m => m.DeviceType == pDeviceType);
        }
    }
}
