/*
 * A parameter descriptor: its ID, its default value as a string, and its data type.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    public interface IParamDescObject
    {
        int DescID { get; set; }
        string DefaultValue { get; set; }
        ParamDescType DataType { get; set; }
    }
}
