using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.Schema.ProgrammaticWriter
{
    /// <summary>
    ///     Interface allowing the details of a node type to be declared with attributes.
    /// </summary>
    public interface INodeTypeSchemaWriter
    {
        /// <summary>
        ///     A writer for accessing the type of the node the schema entry is representing
        /// </summary>
        Type NodeType { get; }

        /// <summary>
        ///     A writer for accessing the decoration for the node type
        /// </summary>
        INodeTypeDecoration Details { get; }

        /// <summary>
        ///     A writer for accessing the writers for the properties of the node type
        /// </summary>
        IEnumerable<INodeTypePropertySchemaWriter> Properties { get; }
    }
}
