/*
 * Named parameter description of a node type: data type, description ID and default string value.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface INodeTypeParamDesc : INamedEntity
    {
        ParamDescType DataType { get; set; }

        int DescID { get; set; }

        string DefaultValue { get; set; }
    }
}
