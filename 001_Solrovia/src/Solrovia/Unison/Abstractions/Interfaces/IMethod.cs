/*
 * Named method with an ID, a page URL, flags, an optional queue ID and a designer group.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IMethod : INamedEntity
    {
        int MethodID { get; set; }

        string PPageURL { get; set; }

        MethodFlags MethodFlags { get; set; }

        int? QueueID { get; set; }

        string DesignerGroup { get; set; }
    }
}
