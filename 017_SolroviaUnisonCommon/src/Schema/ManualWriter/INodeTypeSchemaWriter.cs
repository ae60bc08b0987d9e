/*
 * Root fluent writer for node type T. Its four properties open the sections, and every section
 * extends it so a chain can switch between them.
 */
namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface INodeTypeSchemaWriter<T>
    {
        INodeTypeDetailSchemaWriter<T> Details { get; }

        INodeTypePropertyWriter<T> Properties { get; }

        INodeTypeCommandsLinkWriter<T> Commands { get; }

        INodeTypeStatusLinkWriter<T> Statuses { get; }
    }
}
