namespace Solrovia.Unison.Common.Schema
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Interface IMacroActionDecoration
    /// </summary>
    public interface IMacroActionDecoration
    {
        /// <summary>
        /// Name
        /// </summary>
        /// <value>The name.</value>
        string Id { get; set; }

        /// <summary>
        /// Gets or sets the node type.
        /// </summary>
        /// <value>The node type.</value>
        Type NodeType { get; set; }

        /// <summary>
        /// Gets the commands.
        /// </summary>
        /// <value>The commands.</value>
        IEnumerable<MacroActionCommandDetail> Commands { get; }

        /// <summary>
        /// Adds the command.
        /// </summary>
        /// <param name="commandId">The command id.</param>
        /// <param name="name">The name.</param>
        /// <param name="icon">The icon.</param>
        /// <returns>MacroActionCommandDetail.</returns>
        MacroActionCommandDetail AddCommand(string commandId, string name, Bitmap icon);
    }

    /// <summary>
    /// The macro action command parameter data type.
    /// .
    /// </summary>
    public enum MacroActionParamDataType
    {
        /// <summary>
        /// The string
        /// </summary>
        String,

        /// <summary>
        /// The integer
        /// </summary>
        Integer,

        /// <summary>
        /// The time
        /// </summary>
        Time,

        /// <summary>
        /// The custom
        /// </summary>
        Custom
    }


    /// <summary>
    /// Interface IMacroActionCommandParam
    /// </summary>
    public interface IMacroActionCommandParam
    {
        /// <summary>
        /// Identifier
        /// </summary>
        /// <value>The id.</value>
        string Id { get; }

        /// <summary>
        /// Name
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>
        /// DataType
        /// </summary>
        /// <value>The type of the data.</value>
        MacroActionParamDataType DataType { get; }
    }
}
