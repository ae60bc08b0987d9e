/*
 * Named node type with an ID, a category, type flags, a page URL and a designer group.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface INodeType : INamedEntity
    {
        int NodeTypeID { get; set; }

        NodeTypeCategory Category { get; set; }

        NodeTypeFlags TypeFlags { get; set; }

        string PPageURL { get; set; }

        string DesignerGroup { get; set; }
    }
}
