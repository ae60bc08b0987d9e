/*
 * Holds a property page's parameter values, keyed by descriptor ID, on top of two layers. The
 * descriptors fix which IDs exist and what data type each one has. Old values are loaded lazily,
 * either from the owner's stored params or from descriptor defaults. New values are pending edits
 * made through SetParam. GetParam reads the pending edit if there is one and otherwise loads and
 * reads the old value. Save converts both layers to strings and writes changed or default-backed
 * values to the owner inside one database transaction; SaveOnSubmit instead queues the object on
 * the database. The generic subclass adds enum-keyed access and reuses an instance that is already
 * queued for the same owner.
 */
using WELNETEC.Support;
using System;
using System.Collections.Generic;

using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    public class PPageData
    {
        #region Class OldValueItem
        /// <summary>
        /// A loaded value plus a flag saying whether it came from the descriptor default; Save
        /// writes any value still flagged as a default even when it is unchanged.
        /// </summary>
        private class OldValueItem
        {
            public OldValueItem(object pValue, bool bIsDefault)
            {
                Value = pValue;
                IsDefault = bIsDefault;
            }

            public Object Value { get; set; }
            public bool IsDefault { get; set; }
        }
        #endregion

        /// <summary>
        /// Keyed by DescID, this defines the only IDs that SetParam and GetParam accept; a
        /// duplicate DescID in the constructor input makes Dictionary.Add throw.
        /// </summary>
        protected Dictionary<int, IParamDescObject> m_pDescs;
        /// <summary>
        /// Stays null until LoadParams first runs, so nothing is read from the owner until a value
        /// is actually needed.
        /// </summary>
        private Dictionary<int, OldValueItem> m_pOldValues;
        /// <summary>
        /// Pending edits, stored exactly as passed to SetParam; the dictionary is never replaced,
        /// only cleared.
        /// </summary>
        private readonly Dictionary<int, Object> m_pNewValues;

        protected WELNETEC4Main m_pDB;
        private IPPageObject m_pOwner;

        /// <summary>
        /// Set by ReloadValues so that the next LoadParams rebuilds the old values even though they
        /// are already loaded.
        /// </summary>
        private bool m_bReloadParams;

        /// <summary>
        /// Without an owner, LoadParams always falls back to descriptor defaults, and Save and
        /// SaveOnSubmit throw.
        /// </summary>
        public PPageData(WELNETEC4Main pDB, IEnumerable<IParamDescObject> pParamDescs)
        {
            m_pDB = pDB;
            m_pDescs = new Dictionary<int, IParamDescObject>();
            m_pNewValues = new Dictionary<int, Object>();
            foreach (IParamDescObject pDesc in pParamDescs)
            {
                m_pDescs.Add(pDesc.DescID, pDesc);
            }
        }

        public PPageData(WELNETEC4Main pDB, IPPageObject pOwner)
            : this(pDB, pOwner.GetParamDescs(pDB))
        {
            m_pOwner = pOwner;
        }

        #region Clone methods
        /// <summary>
        /// When there is an owner, the owner overload is used so the clone gets the same owner and
        /// loads old values from it.
        /// </summary>
        public PPageData Clone()
        {
            if (m_pOwner != null)
            {
                return Clone(m_pDB, m_pOwner);
            }
            return Clone(m_pDB, m_pDescs.Values);
        }

        public virtual PPageData Clone(WELNETEC4Main pDB, IPPageObject pOwner)
        {
            PPageData pData = new PPageData(pDB, pOwner);
            // GetAllValues merges edits over loaded values, and the clone receives every one of
            // them as a pending edit, so each one is validated again.
            pData.SetAllValues(GetAllValues());
            return pData;
        }

        public virtual PPageData Clone(WELNETEC4Main pDB, IEnumerable<IParamDescObject> pDescs)
        {
            PPageData pData = new PPageData(pDB, pDescs);
            pData.SetAllValues(GetAllValues());
            return pData;
        }

        #endregion

        #region SetDefaultParams()

        /// <summary>
        /// Replaces all old values with each descriptor's DefaultValue parsed for its type, each
        /// flagged IsDefault.
        /// </summary>
        private void LoadDefaultParams()
        {
            m_pOldValues = new Dictionary<int, OldValueItem>();
            foreach(KeyValuePair<int,IParamDescObject> pKVP in m_pDescs)
            {
                m_pOldValues.Add(pKVP.Key, new OldValueItem(ConvertFromString(pKVP.Value.DataType, pKVP.Value.DefaultValue), true));
            }
        }

        #endregion

        #region LoadParams()

        /// <summary>
        /// Owners reporting GetPk() == 0 have nothing stored, so defaults are used; only a nonzero
        /// key leads to GetParams.
        /// </summary>
        private void LoadParams()
        {
            if (m_bReloadParams || m_pOldValues == null)
            {
                if (m_pOwner != null)
                {
                    if (m_pOwner.GetPk() == 0)
                    {
                        LoadDefaultParams();
                    }
                    else
                    {
                        m_pOldValues = new Dictionary<int, OldValueItem>();
                        foreach (ParamData pParam in m_pOwner.GetParams(m_pDB))
                        {
                            // Only the first ParamData for a DescID is kept and later duplicates
                            // are ignored; a DescID missing from m_pDescs makes the indexer throw.
                            if (!m_pOldValues.ContainsKey(pParam.DescID))
                            {
                                m_pOldValues.Add(pParam.DescID, new OldValueItem(ConvertFromString(m_pDescs[pParam.DescID].DataType, pParam.Value), pParam.IsDefault));
                            }
                        }
                    }
                }
                else
                {
                    LoadDefaultParams();
                }
            }

            // Cleared on every call, including calls that reloaded nothing.
            m_bReloadParams = false;
        }

        #endregion

        #region SetParam()

        /// <summary>
        /// The ID and the value type are checked before storing; a second call for the same ID
        /// replaces the earlier edit.
        /// </summary>
        public void SetParam(int iDescID, Object Value)
        {
            if (!m_pDescs.ContainsKey(iDescID))
            {
                throw new ENIMException(String.Format("Invalid descriptor ID ({0})", iDescID));
            }

            ValidateValue(iDescID, Value);

            m_pNewValues[iDescID] = Value;
        }

        public void SetParam(Enum eDescID, Object Value)
        {
            SetParam(Tools.GetEnumValue(eDescID), Value);
        }

        /// <summary>
        /// The object is stored as its serialized string, which ValidateValue accepts for String
        /// and Placeholder descriptors.
        /// </summary>
        public void SetSerializedParam(Type type, int iDescID, Object Value)
        {
            SetParam(iDescID, SerializationTools.SerializeObject(type, Value));
        }

        public void SetSerializedParam<T>(int iDescID, T Value)
        {
            SetParam(iDescID, SerializationTools.SerializeObject<T>(Value));
        }

        public void SetSerializedParam<T>(Enum eDescID, T Value)
        {
            SetSerializedParam(Tools.GetEnumValue(eDescID), Value);
        }

        #endregion

        #region GetParam()

        /// <summary>
        /// A pending edit is returned without touching the owner; only a miss triggers the lazy
        /// load.
        /// </summary>
        public Object GetParam(int iDescID)
        {
            if (!m_pDescs.ContainsKey(iDescID))
            {
                throw new ENIMException(String.Format("Invalid descriptor ID ({0})", iDescID));
            }

            if (m_pNewValues.ContainsKey(iDescID))
            {
                return m_pNewValues[iDescID];
            }

            LoadParams();
            return m_pOldValues[iDescID].Value;
        }

        public Object GetParam(Enum eDescID)
        {
            return GetParam(Tools.GetEnumValue(eDescID));
        }

        public T GetSerializedParam<T>(int iDescID)
        {
            return (T)GetSerializedParam(typeof(T), iDescID);
        }

        public Object GetSerializedParam(Type type, int iDescID)
        {
            // Assumes the stored value is a string. An unset (null or empty) value gives the
            // type's default.
            var Value = (string)GetParam(iDescID);
            if (String.IsNullOrEmpty(Value))
            {
                // For example, int gives 0 and a class type gives null.
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            return SerializationTools.DeserializeString(type, Value, String.Empty);
        }

        public T GetSerializedParam<T>(Enum eDescID)
        {
            return GetSerializedParam<T>(Tools.GetEnumValue(eDescID));
        }

        #endregion

        #region Save()

        /// <summary>
        /// A datastore owner must be neither deleted nor unsaved, because its params are written
        /// under that owner.
        /// </summary>
        public void Save()
        {
            if (m_pOwner == null)
            {
                throw new ENIMException("Invalid property page owner");
            }
            if (m_pOwner is IDatastoreEntity)
            {
                if (((IDatastoreEntity)m_pOwner).IsDeleted)
                {
                    throw new ENIMException("Can not save ppage data with deleted owner");
                }
                if (((IDatastoreEntity)m_pOwner).Pk == 0)
                {
                    throw new ENIMException("Can not save ppage data with unsaved owner");
                }
            }
            // Loads old values before the transaction so every descriptor has an entry to compare
            // against.
            LoadParams();

            m_pDB.PerformInTransaction(delegate
            {
                foreach (KeyValuePair<int, IParamDescObject> pDescKVP in m_pDescs)
                {
                    // Both sides are compared as strings: for example, a Float old value 1.5 and
                    // an edited 1.5 both become "1.5", so nothing is written unless the old value
                    // is a default.
                    string strOldValue = ConvertToString(pDescKVP.Value.DataType, m_pOldValues[pDescKVP.Key].Value);
                    string strNewValue = null;
                    if (m_pNewValues.ContainsKey(pDescKVP.Key))
                    {
                        strNewValue = ConvertToString(pDescKVP.Value.DataType, m_pNewValues[pDescKVP.Key]);
                    }
                    else
                    {
                        strNewValue = strOldValue;
                    }

                    // Afterwards both dictionaries are left as they were, so a second Save
                    // compares against the same old values again.
                    if ((strOldValue != strNewValue) || (m_pOldValues[pDescKVP.Key].IsDefault == true))
                    {
                        m_pOwner.SetParam(m_pDB, pDescKVP.Key, strNewValue);
                    }
                }
            });
        }

        #endregion

        #region SaveOnSubmit()

        /// <summary>
        /// The database keeps the object, and PPageData&lt;T&gt;.Create finds it again for the same
        /// owner.
        /// </summary>
        public void SaveOnSubmit()
        {
            if (m_pOwner == null)
            {
                throw new Exception("Owner is null");
            }
            
            m_pDB.QueuePPageData(this);
        }

        #endregion

        #region GetAllValues()

        /// <summary>
        /// Calls GetParam once per descriptor, so it may trigger the lazy load of old values.
        /// </summary>
        public Dictionary<int, Object> GetAllValues()
        {
            Dictionary<int, Object> pValues = new Dictionary<int, Object>(m_pDescs.Count);

            foreach (int iDescID in m_pDescs.Keys)
            {
                pValues.Add(iDescID, GetParam(iDescID));
            }
            return pValues;
        }

        #endregion

        #region GetAllNewParams()

        /// <summary>
        /// Returns the live dictionary, so changes made by the caller alter this object's pending
        /// edits.
        /// </summary>
        public Dictionary<int, object> GetAllNewParams()
        {
            return m_pNewValues;
        }

        #endregion

        #region SetAllValues()

        /// <summary>
        /// Each entry goes through SetParam, so an unknown ID or a bad type throws partway through
        /// and leaves the earlier entries already set.
        /// </summary>
        public void SetAllValues(Dictionary<int, Object> pValues)
        {
            foreach (KeyValuePair<int, Object> pValueKVP in pValues)
            {
                SetParam(pValueKVP.Key, pValueKVP.Value);
            }
        }

        #endregion

        #region PPageOwner

        /// <summary>
        /// A new owner must expose exactly the same set of DescIDs, checked by count and then by
        /// membership.
        /// </summary>
        public IPPageObject PPageOwner
        {
            get
            {
                return m_pOwner;
            }
            set
            {
                if ((value == null) || (value == m_pOwner))
                {
                    return;
                }

                List<IParamDescObject> pNewDescs = new List<IParamDescObject>(value.GetParamDescs(m_pDB));

                if (m_pDescs.Count != pNewDescs.Count)
                {
                    throw new ENIMException("Incompatible param descriptors");
                }
                foreach (IParamDescObject pDesc in pNewDescs)
                {
                    if (!m_pDescs.ContainsKey(pDesc.DescID))
                    {
                        throw new ENIMException("Incompatible param descriptors");
                    }
                }

                // The current effective values are copied into pending edits so they survive the
                // switch, and the old values are reset to defaults; a later Save therefore writes
                // every parameter to the new owner.
                if (m_pOwner != null)
                {
                    foreach (int iDescID in m_pDescs.Keys)
                    {
                        SetParam(iDescID, GetParam(iDescID));
                    }

                    LoadDefaultParams();
                }

                m_pOwner = value;
            }
        }

        #endregion

        #region ClearChanges

        /// <summary>
        /// After this, GetParam returns the loaded or default values again.
        /// </summary>
        public void ClearChanges()
        {
            m_pNewValues.Clear();
        }

        #endregion

        #region ReloadValues()

        /// <summary>
        /// Lazy: the reload happens on the next read or Save, not here.
        /// </summary>
        public void ReloadValues()
        {
            m_bReloadParams = true;
        }

        #endregion

        #region ResetToDefaultValues()

        /// <summary>
        /// The flag is cleared so that a pending ReloadValues does not replace these defaults with
        /// the owner's stored values.
        /// </summary>
        public void ResetToDefaultValues()
        {
            ClearChanges();
            LoadDefaultParams();
            m_bReloadParams = false;
        }

        #endregion

        #region ConvertFromString()

        /// <summary>
        /// Integer and NodePK use Convert.ToInt32, which returns 0 for null and throws on text that
        /// is not numeric; Float is parsed with the current culture.
        /// </summary>
        internal static Object ConvertFromString(ParamDescType eType, string strValue)
        {
            switch (eType)
            {
                case ParamDescType.Integer:
                case ParamDescType.NodePK:
                    return Convert.ToInt32(strValue);

                case ParamDescType.String:
                    return strValue;

                case ParamDescType.Float:
                    return Convert.ToDouble(strValue);

                case ParamDescType.Boolean:
                    // Only "0" gives false: "1", "" and null all give true.
                    return (strValue == "0") ? false : true;

                // Serialized objects keep no parsed form here; the stored text is the value.
                case ParamDescType.Placeholder:
                    return strValue;

                default:
                    throw new ENIMException("Unknown datatype");
            }
        }

        #endregion

        #region ConvertToString()

        /// <summary>
        /// Boolean is handled first and becomes "1" or "0"; null becomes the empty string, and any
        /// other value uses ToString.
        /// </summary>
        internal static string ConvertToString(ParamDescType eType, Object Value)
        {
            if (eType == ParamDescType.Boolean)
            {
                return ((bool)Value) ? "1" : "0";
            }

            if (Value == null)
            {
                return String.Empty;
            }

            return Value.ToString();
        }

        #endregion

        #region ValidateValue()

        /// <summary>
        /// Type checks use exact runtime types, so a long passed for an Integer descriptor, or an
        /// int passed for a Float descriptor, is rejected.
        /// </summary>
        private void ValidateValue(int iDescID, Object Value)
        {
            // Null is accepted only for String descriptors, and Placeholder descriptors accept any
            // value, including null.
            if (
                (Value == null && m_pDescs[iDescID].DataType == ParamDescType.String) ||
                (m_pDescs[iDescID].DataType == ParamDescType.Placeholder)
                )
            {
                return;
            }

            if (Value == null)
            {
                throw new ENIMException("Null value not allowed");
            }

            switch (m_pDescs[iDescID].DataType)
            {
                case ParamDescType.NodePK:
                case ParamDescType.Integer:
                    if (Value.GetType() == typeof(int))
                    {
                        return;
                    }
                    if (Value.GetType() == typeof(uint))
                    {
                        return;
                    }
                    break;

                case ParamDescType.String:
                    if (Value.GetType() == typeof(String))
                    {
                        return;
                    }
                    break;

                case ParamDescType.Float:
                    if (Value.GetType() == typeof(float))
                    {
                        return;
                    }
                    if (Value.GetType() == typeof(double))
                    {
                        return;
                    }
                    break;

                case ParamDescType.Boolean:
                    if (Value.GetType() == typeof(bool))
                    {
                        return;
                    }
                    break;

                default:
                    throw new ENIMException("Unknown datatype");
            }
            throw new ENIMException("Invalid value");
        }

        #endregion
    }

    /// <summary>
    /// T is the descriptor key type, converted to an int ID through Tools.GetEnumValue.
    /// </summary>
    public class PPageData<T> : PPageData where T : struct
    {
        public PPageData(WELNETEC4Main pDB, IEnumerable<IParamDescObject> pParamDescs) : base(pDB, pParamDescs) { }
        public PPageData(WELNETEC4Main pDB, IPPageObject pOwner) : base(pDB, pOwner) { }

        /// <summary>
        /// If a PPageData&lt;T&gt; with the same owner (compared by reference) is already queued,
        /// it is returned, so its pending edits are seen and changes go to it; otherwise a fresh
        /// instance is created.
        /// </summary>
        public static PPageData<T> Create(WELNETEC4Main pDB, IPPageObject pOwner)
        {
            foreach (PPageData pPPageData in pDB.QueuedPPageData)
            {
                if (pPPageData.PPageOwner == pOwner && pPPageData is PPageData<T>)
                {
                    return (PPageData<T>)pPPageData;
                }
            }
            return new PPageData<T>(pDB, pOwner);
        }

        /// <summary>
        /// Both overrides keep the generic type so that the clones still have typed accessors.
        /// </summary>
        public override PPageData Clone(WELNETEC4Main pDB, IEnumerable<IParamDescObject> pDescs)
        {
            var pData = new PPageData<T>(pDB, pDescs);
            pData.SetAllValues(GetAllValues());
            return pData;
        }

        public override PPageData Clone(WELNETEC4Main pDB, IPPageObject pOwner)
        {
            var pData = new PPageData<T>(pDB, pOwner);
            pData.SetAllValues(GetAllValues());
            return pData;
        }

        public object this[T eDescID]
        {
            get
            {
                return GetParam(Tools.GetEnumValue(eDescID));
            }
            set
            {
                SetParam(Tools.GetEnumValue(eDescID), value);
            }
        }

        /// <summary>
        /// Unboxes the stored value, so the value must be exactly an int.
        /// </summary>
        public int GetInt(T eDescID)
        {
            return (int)this[eDescID];
        }

        public string GetString(T eDescID)
        {
            return (string)this[eDescID];
        }

        public bool GetBool(T eDescID)
        {
            return (bool)this[eDescID];
        }

        public double GetFloat(T eDescID)
        {
            return (double)this[eDescID];
        }

        /// <summary>
        /// Boxes the int and unboxes it as TEnum, which works when TEnum's underlying type is int.
        /// </summary>
        public TEnum GetEnum<TEnum>(T eDescID) where TEnum : Enum
        {
            return (TEnum)(object)this.GetInt(eDescID);
        }
    }
}
