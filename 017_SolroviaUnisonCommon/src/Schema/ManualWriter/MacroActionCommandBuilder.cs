namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    using System.Drawing;

    /// <summary>
    /// Interface IMacroActionCommandSchemaWriter
    /// </summary>
    public interface IMacroActionCommandSchemaWriter : IMacroNodeTypeActionSchemaWriter
    {
        /// <summary>
        /// Fluent: the returned writer adds parameters to this command and, through inheritance,
        /// can add further commands.
        /// </summary>
        IMacroActionCommandDetailSchemaWriter Add(string commandId, string name, Bitmap icon = null);
    }

    /// <summary>
    /// Interface IMacroActionCommandDetailSchemaWriter
    /// </summary>
    public interface IMacroActionCommandDetailSchemaWriter : IMacroActionCommandSchemaWriter
    {
        /// <summary>
        /// Withs the string parameter.
        /// </summary>
        /// <param name="paramId">The parameter id.</param>
        /// <param name="name">The name.</param>
        IMacroActionCommandDetailSchemaWriter WithStringParam(string paramId, string name);

        /// <summary>
        /// Withs the integer parameter with no range.
        /// </summary>
        /// <param name="paramId">The parameter id.</param>
        /// <param name="name">The name.</param>
        IMacroActionCommandDetailSchemaWriter WithIntegerParam(string paramId, string name);

        /// <summary>
        /// Withs the integer parameter with range.
        /// </summary>
        /// <param name="paramId">The parameter id.</param>
        /// <param name="name">The name.</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        IMacroActionCommandDetailSchemaWriter WithIntegerParam(string paramId, string name, int minValue, int maxValue);
    }
}
