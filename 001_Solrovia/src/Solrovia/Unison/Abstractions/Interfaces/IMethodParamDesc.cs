/*
 * Named parameter description of a method; it has the same shape as INodeTypeParamDesc.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IMethodParamDesc : INamedEntity
    {
        ParamDescType DataType { get; set; }

        int DescID { get; set; }

        string DefaultValue { get; set; }
    }
}
