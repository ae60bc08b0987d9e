/*
 * Empty folder types. The generic form only accepts SsmsNode subclasses as T.
 */
namespace SSMS.Schema.Nodes
{
    public class SsmsFolder
    {

    }

    public class SsmsFolder<T> : SsmsFolder
        where T : SsmsNode
    {
    }
}
