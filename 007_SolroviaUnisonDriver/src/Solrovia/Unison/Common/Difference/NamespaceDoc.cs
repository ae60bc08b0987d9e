using System.Runtime.CompilerServices;

namespace Solrovia.Unison.Common.Difference
{
    /// <summary>
    /// The <see cref="Solrovia.Unison.Common.Difference"/> contains extensions and classes required to compare to objects and quickly find the differences between those objects. These classes are also used by the <see cref="Solrovia.Unison.Driver.Node"/> for modifying driver nodes.
    /// </summary>
    [CompilerGenerated]
    internal class NamespaceDoc
    {
    }
}
