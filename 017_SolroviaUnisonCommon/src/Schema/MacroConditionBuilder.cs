namespace Solrovia.Unison.Common.Schema
{
    using System;
    using ManualWriter;

    /// <summary>
    /// Interface IMacroConditionSchemaWriter
    /// </summary>
    public interface IMacroConditionSchemaWriter : IMacroSchemaWriter
    {
        /// <summary>
        /// Node Type source used in a ComparisonMacroCondition
        /// </summary>
        /// <typeparam name="TNodeType">Type of the source.</typeparam>
        /// <returns>IMacroNodeTypeConditionSchemaWriter.</returns>
        IMacroNodeTypeConditionSchemaWriter NodeTypeCondition<TNodeType>()
            where TNodeType : class;

        /// <summary>
        /// Manuals source type used in a ComparisonMacroCondition
        /// </summary>
        /// <param name="manualTypeId">name of the manuals type.</param>
        /// <returns>IMacroManualNodeTypeConditionSchemaWriter.</returns>
        IMacroManualNodeTypeConditionSchemaWriter ManualNodeTypeCondition(string manualTypeId);

        /// <summary>
        /// Used when the scope of a Macro's conditions are Access, Emergency, or Elevator
        /// </summary>
        /// <typeparam name="TScheduleType">The type of the t schedule type.</typeparam>
        /// <returns>IMacroConditionSchemaWriter.</returns>
        IMacroConditionSchemaWriter ScheduleCondition<TScheduleType>();

        /// <summary>
        /// Used when the scope of a Macro's conditions are Access, Emergency, or Elevator
        /// </summary>
        /// <param name="id">The id of the schedule we are creating a condition for</param>
        /// <returns>IMacroConditionSchemaWriter.</returns>
        IMacroConditionSchemaWriter ScheduleCondition(string id);

        /// <summary>
        /// Sets the And or Or composition per nesting level.
        /// </summary>
        IMacroConditionCompositionsSchemaWriter Compositions { get; }
    }

    public interface IMacroConditionCompositionsSchemaWriter : IMacroConditionSchemaWriter
    {
        /// <summary>
        /// CompositionType is a Flags enum where All is And | Or, which gives 3.
        /// </summary>
        IMacroConditionCompositionsSchemaWriter Level(int level, CompositionType compostionType);
    }

    /// <summary>
    /// Statuses of the chosen node type that conditions may compare.
    /// </summary>
    public interface IMacroNodeTypeConditionSchemaWriter : IMacroConditionSchemaWriter
    {
        IMacroNodeTypeConditionStatusSchemaWriter Statuses { get; }
    }

    /// <summary>
    /// Same status writer type as the node type path, so fields are added alike for manual types.
    /// </summary>
    public interface IMacroManualNodeTypeConditionSchemaWriter : IMacroConditionSchemaWriter
    {
        /// <summary>
        /// Returns the node type status writer, not a manual-specific one.
        /// </summary>
        IMacroNodeTypeConditionStatusSchemaWriter Statuses { get; }
    }

    /// <summary>
    /// Add picks the status bag type whose properties are then chosen through Field.
    /// </summary>
    public interface IMacroManualNodeTypeConditionStatusSchemaWriter : IMacroManualNodeTypeConditionSchemaWriter
    {
        /// <summary>
        /// Each Add starts fields for one status bag; call it again for another bag.
        /// </summary>
        IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Add<TStatusBag>();
    }

    /// <summary>
    /// Interface IMacroStatusSchemaWriter
    /// </summary>
    public interface IMacroNodeTypeConditionStatusSchemaWriter : IMacroNodeTypeConditionSchemaWriter
    {
        /// <summary>
        /// Field expressions must select a property of TStatusBag; the return type keeps chaining
        /// on that bag.
        /// </summary>
        IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Add<TStatusBag>();
    }

    /// <summary>
    /// Interface IMacroStatusFieldSchemaWriter
    /// </summary>
    public interface IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> : IMacroNodeTypeConditionStatusSchemaWriter
    {
        /// <summary>
        /// Adds the specified boolean field.
        /// </summary>
        /// <param name="statusProperty">The status property.</param>
        /// <returns>IMacroStatusFieldSchemaWriter.</returns>
        IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(System.Linq.Expressions.Expression<Func<TStatusBag, bool>> statusProperty);

        /// <summary>
        /// Adds the specified boolean field.
        /// </summary>
        /// <param name="statusProperty">The status property.</param>
        /// <param name="name">The name of the status.</param>
        /// <param name="icon">Icon of the status</param>
        /// <returns>IMacroStatusFieldSchemaWriter.</returns>
        IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(System.Linq.Expressions.Expression<Func<TStatusBag, bool>> statusProperty, string name, System.Drawing.Bitmap icon = null);

        /// <summary>
        /// Adds the specified integer field.
        /// </summary>
        /// <param name="statusProperty">The status property.</param>
        /// <returns>IMacroStatusFieldSchemaWriter.</returns>
        IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(System.Linq.Expressions.Expression<Func<TStatusBag, int>> statusProperty);

        /// <summary>
        /// Status with an associated comparison type
        /// </summary>
        /// <param name="statusProperty"></param>
        /// <param name="comparison">Equal, NotEqual, or All (default)</param>
        /// <returns>IMacroSatusFieldSchemaWriter</returns>
        IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(System.Linq.Expressions.Expression<Func<TStatusBag, int>> statusProperty, ComparisonType comparison);

        /// <summary>
        /// Adds the specified integer field.
        /// </summary>
        /// <param name="statusProperty">The status property.</param>
        /// <param name="name">The name of the status.</param>
        /// <param name="icon">Icon of the status</param>
        /// <returns>IMacroStatusFieldSchemaWriter.</returns>
        IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(System.Linq.Expressions.Expression<Func<TStatusBag, int>> statusProperty, string name, System.Drawing.Bitmap icon = null);

        /// <summary>
        /// Adds the specified integer field.
        /// </summary>
        /// <param name="statusProperty">The status property.</param>
        /// <param name="name">The name of the status.</param>
        /// <param name="comparison">Equal, NotEqual, or All (default)</param>
        /// <param name="icon">Icon of the status</param>
        /// <returns>IMacroStatusFieldSchemaWriter.</returns>
        IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(System.Linq.Expressions.Expression<Func<TStatusBag, int>> statusProperty, string name, ComparisonType comparison, System.Drawing.Bitmap icon = null);

        /// <summary>
        /// Adds the specified enum field.
        /// </summary>
        /// <param name="statusProperty">The status property.</param>
        /// <returns>IMacroStatusFieldSchemaWriter.</returns>
        IMacroNodeTypeConditionStatusLabelSchemaWriter<TStatusBag, TEnum> Field<TEnum>(System.Linq.Expressions.Expression<Func<TStatusBag, TEnum>> statusProperty)
            where TEnum : struct, IConvertible;

        /// <summary>
        /// Adds the specified enum field.
        /// </summary>
        /// <param name="statusProperty">The status property.</param>
        /// <param name="name">The name of the status.</param>
        /// <param name="icon">Icon of the status</param>
        /// <returns>IMacroStatusFieldSchemaWriter.</returns>
        IMacroNodeTypeConditionStatusLabelSchemaWriter<TStatusBag, TEnum> Field<TEnum>(System.Linq.Expressions.Expression<Func<TStatusBag, TEnum>> statusProperty, string name, System.Drawing.Bitmap icon = null)
            where TEnum : struct, IConvertible;

        /// <summary>
        /// Add a String condition status field
        /// </summary>
        /// <param name="statusProperty"></param>
        /// <param name="name"></param>
        /// <param name="mask"></param>
        /// <param name="icon"></param>
        /// <returns></returns>
        IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(System.Linq.Expressions.Expression<Func<TStatusBag, string>> statusProperty, string name, string mask = "", System.Drawing.Bitmap icon = null);

        /// <summary>
        /// Add a String condition status field
        /// </summary>
        /// <param name="statusProperty"></param>
        /// <param name="name"></param>
        /// <param name="comparison">Equal, NotEqual, or All (default)</param>
        /// <param name="mask"></param>
        /// <param name="icon"></param>
        /// <returns></returns>
        IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Field(System.Linq.Expressions.Expression<Func<TStatusBag, string>> statusProperty, string name, ComparisonType comparison, string mask = "", System.Drawing.Bitmap icon = null);

        /// <summary>
        /// Set the Default Value for a String condition status field
        /// </summary>
        /// <param name="statusProperty"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> SetDefaultValue(System.Linq.Expressions.Expression<Func<TStatusBag, string>> statusProperty, string defaultValue);
    }

    /// <summary>
    /// Interface IMacroStatusFieldSchemaWriter
    /// </summary>
    public interface IMacroNodeTypeConditionStatusLabelSchemaWriter<TStatusBag, TEnum> : IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag>
        where TEnum : struct, IConvertible
    {
        /// <summary>
        /// Define a Enum Condition Status Label
        /// </summary>
        /// <param name="value">value assoicated with a condition</param>
        /// <param name="name">enum name of such value</param>
        /// <returns></returns>
        IMacroNodeTypeConditionStatusLabelSchemaWriter<TStatusBag, TEnum> Label(TEnum value, string name);
    }
}
