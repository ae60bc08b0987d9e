using System.Runtime.CompilerServices;

namespace Solrovia.Unison.Driver.Status
{
    /// <summary>
    /// The <see cref="Solrovia.Unison.Driver.Status"/> contains the classes required to create a driver status information such as definers etc
    /// </summary>
    [CompilerGenerated]
    internal class NamespaceDoc
    {
    }
}
