/*
 * Fluent macro schema contracts in which every step interface derives from IMacroSchemaWriter, so
 * a chain can switch between details, manual types, conditions and actions at any point.
 */
namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    using System;
    using Solrovia.Unison.Common.Macros;

    /// <summary>
    /// This interface provides the fluent macro schema writer.
    /// </summary>
    public interface IMacroSchemaWriter
    {
        IMacroSchemaWriter InjectAt<TParentNodeType>();
        IMacroDetailSchemaWriter Details { get; }
        IMacroManualTypeSchemaWriter ManualTypes { get; }
        IMacroConditionSchemaWriter Conditions { get; }
        IMacroActionSchemaWriter Actions { get; }
    }

    public interface IMacroDetailSchemaWriter : IMacroSchemaWriter
    {
        IMacroDetailSchemaWriter Detail(System.Linq.Expressions.Expression<Func<IMacroDecoration, int>> prop, int value);
        /// <summary>
        /// The value is a plain int even though the property is nullable, so this overload can set
        /// a count but cannot set it to null.
        /// </summary>
        IMacroDetailSchemaWriter Detail(System.Linq.Expressions.Expression<Func<IMacroDecoration, int?>> prop, int value);
        IMacroDetailSchemaWriter Detail(System.Linq.Expressions.Expression<Func<IMacroDecoration, bool>> prop, bool value);
    }

    public interface IMacroManualTypeSchemaWriter : IMacroSchemaWriter
    {
        IMacroManualTypeInstanceSchemaWriter Type(string manualTypeId, string name, System.Drawing.Bitmap icon = null);
    }

    /// <summary>
    /// Interface IMacroManualInstanceSchemaWriter.
    /// </summary>
    public interface IMacroManualTypeInstanceSchemaWriter : IMacroManualTypeSchemaWriter
    {
        /// <summary>
        /// Returns the instance writer itself, so several AddInstance calls can be chained under
        /// one manual type.
        /// </summary>
        IMacroManualTypeInstanceSchemaWriter AddInstance(string id, string name);
    }
}
