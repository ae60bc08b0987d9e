using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.Schema.ProgrammaticWriter
{
    /// <summary>
    ///     Interface allowing the details of a command to be declared with attributes.
    /// </summary>
    public interface ICommandSchemaWriter
    {
        /// <summary>
        ///     A writer for accessing the type of the command the schema entry is representing
        /// </summary>
        Type Command { get; }

        /// <summary>
        ///     A writer for accessing the decoration for the command
        /// </summary>
        ICommandDecoration Details { get; }

        /// <summary>
        ///     A writer for accessing the properties of the command
        /// </summary>
        IEnumerable<IUnisonPropertyDecoration> Properties { get; }
    }
}
