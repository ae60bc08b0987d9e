using System;

namespace Solrovia.Unison.Common.Schema.ProgrammaticWriter
{
    /// <summary>
    ///     Interface allowing the details of a command link to be declared with attributes.
    /// </summary>
    public interface ICommandLinkSchemaWriter
    {
        /// <summary>
        ///     A writer for accessing the type of the node the schema entry is representing
        /// </summary>
        Type NodeType { get; }

        /// <summary>
        ///     A writer for accessing the type of the command the schema entry is representing
        /// </summary>
        Type Command { get; }

        /// <summary>
        ///     A writer for accessing the decoration for the command link
        /// </summary>
        ICommandLinkDecoration Details { get; }
    }
}
