/*
 * Holds the in-memory model a code generator reads: a database with tables and functions, and each
 * table with a row type carrying columns and associations. Every node keeps a SQL name and a code
 * name, and its string properties turn those settings into C# text such as access keywords,
 * base-type lists, nullable type names and backing field names. When no explicit base is set,
 * base-type lists fall back to a per-class default through the virtual GetDefaultBaseType. Lookups
 * are linear scans over the InfoList collections and return null when nothing matches. On
 * FunctionInfo, setting a result set or a return value to non-null clears the other.
 */
using System.Collections.Generic;
using System.Linq;

namespace NeoLinq.Generator
{
    /// <summary>
    /// Shared naming and visibility settings for every model node; ToString shows the SQL name.
    /// </summary>
    public class BaseInfo
    {
        public string SqlName { get; set; }

        public string CodeName { get; set; }

        public bool NoGenerate { get; set; }

        public AccessModifier AccessModifier { get; set; }

        /// <summary>
        /// Maps the modifier to its C# keyword, with ProtectedInternal written as "internal
        /// protected"; any value outside the five cases yields an empty string, so no keyword is
        /// emitted.
        /// </summary>
        public string AccessModifierString
        {
            get
            {
                switch (AccessModifier)
                {
                    case AccessModifier.Public:
                        return "public";

                    case AccessModifier.Internal:
                        return "internal";

                    case AccessModifier.Protected:
                        return "protected";

                    case AccessModifier.ProtectedInternal:
                        return "internal protected";

                    case AccessModifier.Private:
                        return "private";

                    default:
                        return "";
                }
            }
        }

        public override string ToString()
        {
            return SqlName;
        }
    }

    public class BaseTypeInfo : BaseInfo
    {
        public string BaseType { get; set; }

        private readonly List<string> m_pInterfaces = new List<string>();

        public List<string> BaseInterfaces => m_pInterfaces;

        /// <summary>
        /// Builds the text after the colon in a type declaration: the explicit base or the class
        /// default, then each interface after a comma. For example, an empty BaseType on a
        /// TableTypeInfo with interfaces IA and IB gives "ContextEntity, IA, IB". Each default
        /// shown is non-empty, so the result starts with a type name rather than a comma.
        /// </summary>
        public string BaseTypeString
        {
            get
            {
                var strRet = BaseType;

                if (string.IsNullOrEmpty(strRet))
                {
                    strRet = GetDefaultBaseType();
                }

                foreach (var strInterface in BaseInterfaces)
                {
                    strRet += $", {strInterface}";
                }

                return strRet;
            }
        }

        /// <summary>
        /// Fallback used by BaseTypeString when BaseType is null or empty; subclasses override it
        /// with their own base class.
        /// </summary>
        protected virtual string GetDefaultBaseType()
        {
            return "object";
        }
    }

    /// <summary>
    /// Root of the model: the context class, whose default base is NeoContext, together with its
    /// tables, functions and namespace.
    /// </summary>
    public class DatabaseInfo : BaseTypeInfo
    {
        private readonly InfoList<TableInfo> m_pTables = new InfoList<TableInfo>();

        public InfoList<TableInfo> Tables => m_pTables;

        private readonly InfoList<FunctionInfo> m_pFunctions = new InfoList<FunctionInfo>();

        public InfoList<FunctionInfo> Functions => m_pFunctions;

        public string Namespace { get; set; }

        /// <summary>
        /// A name that already contains a dot is treated as fully qualified and returned as is;
        /// otherwise the namespace is prefixed. For example, Namespace "App.Data" and "Order" give
        /// "App.Data.Order", while a null Namespace gives ".Order".
        /// </summary>
        public string GetFullCodeName(string strCodeName)
        {
            if (strCodeName.Contains('.'))
            {
                return strCodeName;
            }

            return Namespace + "." + strCodeName;
        }

        /// <summary>
        /// Finds the matching association on the other side by scanning generated tables whose row
        /// type's code name equals OtherObjectType. It returns the first generated association
        /// there whose ThisKey equals this one's OtherKey, so table order and association order
        /// decide ties, and null is returned when nothing matches.
        /// </summary>
        public AssociationInfo FindOtherAssoication(AssociationInfo pAssociation)
        {
            foreach (var pOtherTable in Tables)
            {
                if ((pOtherTable.Type.CodeName == pAssociation.OtherObjectType) && !pOtherTable.Type.NoGenerate)
                {
                    foreach (var pOtherAssociation in pOtherTable.Type.Associations)
                    {
                        if (!pOtherAssociation.NoGenerate && (pOtherAssociation.ThisKey == pAssociation.OtherKey))
                        {
                            return pOtherAssociation;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Matches on the row type's code name rather than the table's own names, and returns the
        /// first match or null.
        /// </summary>
        public TableInfo FindTableType(string strCodeName)
        {
            foreach (var pTableType in Tables)
            {
                if (pTableType.Type.CodeName == strCodeName)
                {
                    return pTableType;
                }
            }

            return null;
        }

        protected override string GetDefaultBaseType()
        {
            return "NeoContext";
        }
    }

    /// <summary>
    /// A table or view member of the context; its row type is created along with it and the
    /// property has no setter, so it can't be replaced.
    /// </summary>
    public class TableInfo : BaseInfo
    {
        private readonly TableTypeInfo m_pType = new TableTypeInfo();
        public TableTypeInfo Type => m_pType;

        public bool IsView { get; set; }

        public string MemberType { get; set; }
        
        public AutoSyncMode InsertSyncMode { get; set; }

        public string SqlSchema { get; set; }

        /// <summary>
        /// Uses MemberType when it is set, else NeoTable&lt;T&gt; over the row type's code name,
        /// for example "NeoTable&lt;Order&gt;".
        /// </summary>
        public string MemberTypeString
        {
            get
            {
                if (string.IsNullOrEmpty(MemberType))
                {
                    return $"NeoTable<{Type.CodeName}>";
                }

                return MemberType;
            }
        }
    }

    /// <summary>
    /// A row type that has columns only; FunctionInfo uses it for result sets, while TableTypeInfo
    /// adds associations.
    /// </summary>
    public class BaseTableTypeInfo : BaseTypeInfo
    {
        private readonly InfoList<ColumnInfo> m_pColumns = new InfoList<ColumnInfo>();

        public InfoList<ColumnInfo> Columns => m_pColumns;

        protected override string GetDefaultBaseType()
        {
            return "object";
        }
    }

    public class TableTypeInfo : BaseTableTypeInfo
    {
        private readonly InfoList<AssociationInfo> m_pAssociations = new InfoList<AssociationInfo>();

        public InfoList<AssociationInfo> Associations => m_pAssociations;

        public bool NoRefresh { get; set; }

        public bool NoLoadReferences { get; set; }
        
        public bool NoEntityId { get; set; }

        /// <summary>
        /// Returns the first column flagged as primary key, or null; with a composite key only the
        /// first in column order is returned.
        /// </summary>
        public ColumnInfo PrimaryKey
        {
            get
            {
                foreach (var pColumn in Columns)
                {
                    if (pColumn.IsPrimaryKey)
                    {
                        return pColumn;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the many-to-one association whose ThisKey equals this column's SQL name, i.e.
        /// the foreign key the column backs, or null. The string comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        public AssociationInfo FindAssociation(ColumnInfo pColumn)
        {
            foreach (var pAssociation in Associations)
            {
                if ((pAssociation.AssociationType == AssociationType.ManyToOne) &&
                    (pAssociation.ThisKey == pColumn.SqlName))
                {
                    return pAssociation;
                }
            }

            return null;
        }

        /// <summary>
        /// Reverse of FindAssociation: only many-to-one associations own a local key column, so any
        /// other type returns null at once.
        /// </summary>
        public ColumnInfo FindColumn(AssociationInfo pAssociation)
        {
            if (pAssociation.AssociationType != AssociationType.ManyToOne)
            {
                return null;
            }

            foreach (var pColumn in Columns)
            {
                if (pColumn.SqlName == pAssociation.ThisKey)
                {
                    return pColumn;
                }
            }

            return null;
        }

        protected override string GetDefaultBaseType()
        {
            return "ContextEntity";
        }
    }

    public class BaseColumnInfo : BaseInfo
    {
        public string SqlType { get; set; }

        public string CodeType { get; set; }

        public bool IsNullable { get; set; }

        /// <summary>
        /// Short C# type name with "?" added only for nullable value types. For example, a nullable
        /// System.Int32 gives "int?", while a nullable System.String stays "string".
        /// </summary>
        public string CodeTypeString
        {
            get
            {
                string strRet = FixDataType(CodeType);

                if (IsNullable && IsValueType(strRet))
                {
                    return strRet + "?";
                }

                return strRet;
            }
        }

        /// <summary>
        /// Maps a fixed set of full CLR type names to C# keywords or short names; any other name,
        /// including null, is returned unchanged.
        /// </summary>
        public static string FixDataType(string strType)
        {
            switch (strType)
            {
                case "System.Int32":
                    return "int";

                case "System.Int64":
                    return "long";

                case "System.String":
                    return "string";

                case "System.Boolean":
                    return "bool";

                case "System.DateTime":
                    return "DateTime";

                case "System.Data.Linq.Binary":
                    return "byte[]";

                case "System.Guid":
                    return "Guid";
            }

            return strType;
        }

        /// <summary>
        /// Decides by name alone: only "string" and "byte[]" count as reference types, so any other
        /// name, including a class name, is treated as a value type.
        /// </summary>
        public static bool IsValueType(string type)
        {
            if ((type == "string") ||
                (type == "byte[]"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Backing field name made of an underscore plus the code name with a lowercased first
        /// letter, so OrderId gives "_orderId"; an empty or null CodeName makes Decapitalize throw.
        /// </summary>
        public string StorageString => "_" + CodeName.Decapitalize();

        /// <summary>
        /// Expression that reads the stored value, unwrapped with .Value for nullable value types,
        /// for example "_orderId.Value".
        /// </summary>
        public string StorageValueString
        {
            get
            {
                if (IsNullable && IsValueType(FixDataType(CodeType)))
                {
                    return StorageString + ".Value";
                }

                return StorageString;
            }
        }
    }

    public class ColumnInfo : BaseColumnInfo
    {
        public string SqlExpression { get; set; }

        public string CodeDefaultValue { get; set; }

        public AutoSync AutoSync { get; set; }

        public bool IsDbGenerated { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsPrimaryKey { get; set; }

        public bool IsVersion { get; set; }

        public string SqlDefault { get; set; }

        /// <summary>
        /// An explicit CodeDefaultValue wins, and an empty one counts as unset. Otherwise a
        /// non-nullable string column that the database doesn't generate starts as string.Empty,
        /// and everything else gets the default literal.
        /// </summary>
        public string CodeDefaultValueString
        {
            get
            {
                if (string.IsNullOrEmpty(CodeDefaultValue))
                {
                    if ((CodeTypeString == "string") &&
                        !IsNullable &&
                        !IsDbGenerated)
                    {
                        return "string.Empty";
                    }

                    return "default";
                }
                else
                {
                    return CodeDefaultValue;
                }
            }
        }
    }

    public class AssociationInfo : BaseInfo
    {
        public AssociationType AssociationType { get; set; }

        public string ThisKey { get; set; }

        public string OtherKey { get; set; }

        public string OtherObjectType { get; set; }

        /// <summary>
        /// Only many-to-one associations get a reference field, so code name Customer gives
        /// "_customerRef"; every other type yields null.
        /// </summary>
        public string StorageString => (AssociationType == AssociationType.ManyToOne) ? "_" + CodeName.Decapitalize() + "Ref" : null;
    }

    /// <summary>
    /// A database function or procedure; SqlSchema starts as "dbo".
    /// </summary>
    public class FunctionInfo : BaseInfo
    {
        private BaseTableTypeInfo m_pType;
        private ReturnInfo        m_pReturn;
        
        public string SqlSchema { get; set; } = "dbo";

        private readonly InfoList<ParamInfo> m_pParams = new InfoList<ParamInfo>();

        public InfoList<ParamInfo> Params => m_pParams;

        public bool IsUDF { get; set; }

        /// <summary>
        /// A result set takes precedence over a return value: a UDF with a result set maps to
        /// IQueryable&lt;T&gt;, and any other result set maps to IEnumerable&lt;T&gt;. Without
        /// either, the text is "void".
        /// </summary>
        public string CodeTypeString
        {
            get
            {
                if (ResultSet != null)
                {
                    if (IsUDF)
                    {
                        return $"IQueryable<{ResultSet.CodeName}>";
                    }

                    return $"IEnumerable<{ResultSet.CodeName}>";
                }

                if (ReturnValue != null)
                {
                    return ReturnValue.CodeTypeString;
                }

                return "void";
            }
        }

        /// <summary>
        /// Setting a non-null result set drops the return value, so assignments through these two
        /// setters never leave both non-null; assigning null leaves the other one untouched.
        /// </summary>
        public BaseTableTypeInfo ResultSet
        {
            get => m_pType;
            set
            {
                if (value != null)
                {
                    m_pReturn = null;
                }

                m_pType = value;
            }
        }

        public ReturnInfo ReturnValue
        {
            get => m_pReturn;
            set
            {
                if (value != null)
                {
                    m_pType = null;
                }

                m_pReturn = value;
            }
        }
    }

    public class ParamInfo : BaseColumnInfo
    {
        public string DefaultValue { get; set; }
    }

    /// <summary>
    /// Scalar return type that reuses the column type mapping, but it sits outside the BaseInfo
    /// hierarchy and so has no names or modifier.
    /// </summary>
    public class ReturnInfo
    {
        public bool IsNullable { get; set; }

        public string SqlType { get; set; }

        public string CodeType { get; set; }

        public string CodeTypeString
        {
            get
            {
                string strRet = BaseColumnInfo.FixDataType(CodeType);

                if (IsNullable && BaseColumnInfo.IsValueType(strRet))
                {
                    return strRet + "?";
                }

                return strRet;
            }
        }
    }
}
