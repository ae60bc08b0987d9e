namespace Solrovia.Unison.Common.Schema
{
    using Solrovia.Unison.Common.Decorations;
    using Solrovia.Unison.Common.Schema.Decoration;

    /// <summary>
    /// Represents a command for performing a batch update of node type
    /// </summary>
    public class BulkUpdateCommand<T> where T : new()
    {

    }
}
