/*
 * Numbers parameter value types from Integer 0 to Placeholder 5.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum ParamDescType
    {
        Integer = 0,
        String = 1,
        Float = 2,
        Boolean = 3,
        NodePK = 4,
        Placeholder = 5
    }
}
