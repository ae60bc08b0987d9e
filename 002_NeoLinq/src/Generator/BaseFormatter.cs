/*
 * Walks a database description in a fixed order and hands each part to abstract hooks that
 * subclasses implement to emit code: first the database, then each table with its type, columns
 * and associations, then each function with its parameters, result type and result columns. Before
 * the walk, a subclass registers per-item overrides through the protected Set* methods. During the
 * walk, each override that finds its table column, parameter, result column or return value is
 * copied onto it and then removed from the shared lookup tables. Any override still left after the
 * walk throws, so an override whose name matches nothing fails the run.
 */
using System.Collections.Generic;

namespace NeoLinq.Generator
{

    /// <summary>
    /// Subclasses register their overrides before calling FormatInfo, because FormatInfo reads the
    /// lookup tables as it reaches each item.
    /// </summary>
    public abstract class BaseFormatter
    {
        #region abstract

        protected abstract void FormatDatabase(DatabaseInfo pDatabase);


        protected abstract void FormatTable(TableInfo pTable);

        protected abstract void FormatTableType(TableInfo pTable, TableTypeInfo pType);

        protected abstract void FormatTableColumn(TableInfo pTable, TableTypeInfo pType,
                                                  ColumnInfo pColumn);

        protected abstract void FormatTableAssociation(TableInfo pTable, TableTypeInfo pType,
                                                       AssociationInfo pAssociation);


        protected abstract void FormatFunction(FunctionInfo pFunction);

        protected abstract void FormatFunctionParam(FunctionInfo pFunction, ParamInfo pParam);

        protected abstract void FormatResultType(FunctionInfo pFunction, BaseTableTypeInfo pType);

        protected abstract void FormatResultColumn(FunctionInfo pFunction, BaseTableTypeInfo pType,
                                                   ColumnInfo pColumn);
        #endregion

        #region Options

        /// <summary>
        /// Set to true by the constructor, so by default each table's CodeName is overwritten with
        /// a pluralized form of its SQL name.
        /// </summary>
        public bool AutoPluralize { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// Keys have the form "tableSqlName.columnSqlName" and values are code type names. Entries
        /// are removed as they are applied, which is why the leftover check at the end of
        /// FormatInfo works.
        /// </summary>
        private Dictionary<string, string> ColTypes { get; } = new Dictionary<string, string>();

        private Dictionary<string, string> ParamTypes { get; } = new Dictionary<string, string>();

        private Dictionary<string, string> ReturnTypes { get; } = new Dictionary<string, string>();

        private Dictionary<string, string> ResultTypes { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Keys have the form "functionSqlName.paramSqlName". Like the type tables, it is drained
        /// during the walk, and anything left over throws.
        /// </summary>
        private HashSet<string> NullableParams { get; } = new HashSet<string>();

        private HashSet<string> NullableResultColumns { get; } = new HashSet<string>();

        #endregion

        #region Mehtods

        public BaseFormatter()
        {
            AutoPluralize = true;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same table and column pair is registered
        /// twice. The table part must match the table's full SqlName, dot-qualified prefix
        /// included, because that is the key FormatInfo builds.
        /// </summary>
        protected void SetColumnType(string table, string column, string type)
        {
            ColTypes.Add(table + "." + column, type);
        }

        /// <summary>
        /// Falls back to Name when FullName is null; for example, typeof(int) gives "System.Int32".
        /// </summary>
        protected void SetColumnType<T>(string table, string column)
        {
            SetColumnType(table, column, typeof (T).FullName ?? typeof (T).Name);
        }

        protected void SetParamType(string sproc, string parameter, string type)
        {
            ParamTypes.Add(sproc + "." + parameter, type);
        }

        protected void SetParamType<T>(string sproc, string parameter)
        {
            SetParamType(sproc, parameter, typeof (T).FullName ?? typeof (T).Name);
        }

        protected void SetResultType(string sproc, string column, string type)
        {
            ResultTypes.Add(sproc + "." + column, type);
        }

        protected void SetResultType<T>(string sproc, string column)
        {
            SetResultType(sproc, column, typeof (T).FullName ?? typeof (T).Name);
        }

        protected void SetReturnType(string sproc, string type)
        {
            ReturnTypes.Add(sproc, type);
        }

        protected void SetReturnType<T>(string sproc)
        {
            SetReturnType(sproc, typeof (T).FullName ?? typeof (T).Name);
        }

        /// <summary>
        /// Uses HashSet.Add, so naming the same parameter twice is a no-op rather than an error,
        /// unlike the Set*Type methods.
        /// </summary>
        protected void SetNullableParams(string function, params string[] parameters)
        {
            foreach (string str in parameters)
            {
                NullableParams.Add(function + "." + str);
            }
        }

        protected void SetNullableResults(string function, params string[] columns)
        {
            foreach (string str in columns)
            {
                NullableResultColumns.Add(function + "." + str);
            }
        }

        #endregion

        /// <summary>
        /// Pluralizes by the last character only: "Box" becomes "Boxes", "Day" becomes "Days",
        /// "City" becomes "Cities", and "Order" becomes "Orders". An empty string throws, because
        /// Substring gets a start index of -1.
        /// </summary>
        public static string Pluralize(string noun)
        {
            // The last character is lower-cased for the switch, so "BOX" also takes the "es"
            // branch.
            switch (noun.Substring(noun.Length - 1, 1).ToLower())
            {
                case "s":
                case "x":
                case "z":
                case "u":
                case "h":
                case "i":
                case "j":
                    return noun + "es";

                // A "y" preceded by "a" keeps the y; any other "y" ending is replaced with "ies".
                case "y":
                    if (noun.EndsWith("ay"))
                        return noun + "s";
                    return noun.Substring(0, noun.Length - 1) + "ies";

                default:
                    return noun + "s";
            }
        }

        /// <summary>
        /// Returns at once when the database is marked NoGenerate, which also skips the leftover
        /// checks at the end.
        /// </summary>
        public virtual void FormatInfo(DatabaseInfo database)
        {
            // DATABASE
            FormatDatabase(database);
            if (database.NoGenerate)
                return;

            // TABLES
            foreach (var table in database.Tables)
            {
                // Only the text after the last dot is pluralized. For "dbo.Order", a is 4 and the
                // singular is "Order", giving "Orders". With no dot, LastIndexOf returns -1, so a
                // is 0 and the whole name is used.
                if (AutoPluralize)
                {
                    var name = table.SqlName;
                    var a = name.LastIndexOf('.') + 1;
                    var singular = name.Substring(a, name.Length - a);
                    table.CodeName = Pluralize(singular);
                }

                FormatTable(table);
                // NoGenerate is read after FormatTable runs, so a value set inside FormatTable
                // takes effect here. When a table is skipped, its column overrides are never
                // consumed and will throw at the end.
                if (!table.NoGenerate)
                {
                    // Each interface is added only if it is missing, so running FormatInfo twice
                    // on the same info does not duplicate them.
                    if (!table.Type.BaseInterfaces.Contains("INotifyPropertyChanging"))
                        table.Type.BaseInterfaces.Add("INotifyPropertyChanging");
                    if (!table.Type.BaseInterfaces.Contains("INotifyPropertyChanged"))
                        table.Type.BaseInterfaces.Add("INotifyPropertyChanged");

                    FormatTableType(table, table.Type);

                    //COLUMNS
                    foreach (var column in table.Type.Columns)
                    {
                        var name = string.Format("{0}.{1}", table.SqlName, column.SqlName);
                        string type;
                        // The override is applied before FormatTableColumn, so the hook sees the
                        // overridden CodeType.
                        if (ColTypes.TryGetValue(name, out type))
                        {
                            column.CodeType = type;
                            ColTypes.Remove(name);
                        }
                        FormatTableColumn(table, table.Type, column);
                    }
                    foreach (var assoc in table.Type.Associations)
                    {
                        FormatTableAssociation(table, table.Type, assoc);
                    }
                }
            }

            // FUNCTIONS
            foreach (var function in database.Functions)
            {
                if (function.ReturnValue != null)
                {
                    string type;
                    // If no return override exists, a function that is not a UDF loses its
                    // ReturnValue before FormatFunction sees it; a UDF keeps its ReturnValue as
                    // described.
                    if (ReturnTypes.TryGetValue(function.SqlName, out type))
                    {
                        function.ReturnValue.CodeType = type;
                        ReturnTypes.Remove(function.SqlName);
                    }
                    else if (!function.IsUDF)
                        function.ReturnValue = null;
                }

                FormatFunction(function);
                if (!function.NoGenerate)
                {
                    // PARAMS
                    foreach (var param in function.Params)
                    {
                        var name = string.Format("{0}.{1}", function.SqlName, param.SqlName);
                        string type;
                        if (ParamTypes.TryGetValue(name, out type))
                        {
                            param.CodeType = type;
                            ParamTypes.Remove(name);
                        }
                        // HashSet.Remove returns true only if the key was registered, so removing
                        // the entry and marking the parameter nullable happen in one step.
                        if (NullableParams.Remove(name))
                        {
                            param.IsNullable = true;
                        }

                        FormatFunctionParam(function, param);
                    }

                    //RESULT TYPES
                    if (function.ResultSet != null)
                    {
                        FormatResultType(function, function.ResultSet);

                        // RESULT COLUMNS
                        foreach (var column in function.ResultSet.Columns)
                        {
                            var name = string.Format("{0}.{1}", function.SqlName, column.SqlName);
                            string type;
                            if (ResultTypes.TryGetValue(name, out type))
                            {
                                column.CodeType = type;
                                ResultTypes.Remove(name);
                            }
                            // Marked here before FormatResultColumn so the hook sees the nullable
                            // flag.
                            if (NullableResultColumns.Remove(name))
                            {
                                column.IsNullable = true;
                            }

                            FormatResultColumn(function, function.ResultSet, column);
                        }
                    }
                }
            }


            // Each of these loops throws on the first leftover entry, so only one unmatched
            // override is reported per run. The tables are checked in this order: columns,
            // parameters, result columns, returns, nullable parameters, nullable result columns.
            foreach (var pair in ColTypes)
            {
                throw new System.Exception("No matching column for " + pair.Key + " = " + pair.Value);
            }
            foreach (var pair in ParamTypes)
            {
                throw new System.Exception("No matching parameter for " + pair.Key + " = " + pair.Value);
            }
            foreach (var pair in ResultTypes)
            {
                throw new System.Exception("No matching result column for " + pair.Key + " = " + pair.Value);
            }
            foreach (var pair in ReturnTypes)
            {
                throw new System.Exception("No matching return for " + pair.Key + " = " + pair.Value);
            }
            foreach (var key in NullableParams)
            {
                throw new System.Exception("No matching parameter for " + key + " is nullable");
            }
            foreach (var key in NullableResultColumns)
            {
                throw new System.Exception("No matching result column for " + key + " is nullable");
            }
        }
    }
}
