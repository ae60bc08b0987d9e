using System;
using System.Reflection;

namespace Solrovia.Unison.Common.Schema.ProgrammaticWriter
{
    /// <summary>
    ///     Interface allowing the details of a status link to be declared with attributes.
    /// </summary>
    public interface IStatusLinkSchemaWriter
    {
        /// <summary>
        ///     A writer for accessing the type of node on which the status link is being declared
        /// </summary>
        Type NodeType { get; }

        /// <summary>
        ///     A writer for accessing the <see cref="PropertyInfo"/> of the status property the schema entry is
        ///     representing
        /// </summary>
        PropertyInfo Status { get; }

        /// <summary>
        ///     A writer for accessing the decoration for the status link
        /// </summary>
        IStatusLinkDecoration Details { get; }
    }
}
