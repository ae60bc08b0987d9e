using System.Runtime.CompilerServices;

namespace Solrovia.Unison.Driver
{
    /// <summary>
    /// The <see cref="Solrovia.Unison.Driver"/> contains the classes required to create a driver and connect and integrate with the Unison software platform.
    /// </summary>
    [CompilerGenerated]
    internal class NamespaceDoc
    {
    }
}
