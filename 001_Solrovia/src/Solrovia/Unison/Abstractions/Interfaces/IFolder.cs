/*
 * Named folder tied to a view Guid, an object type string and a read-only tree path.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface IFolder : INamedEntity
    {
        Guid ViewID { get; set; }

        string ObjectType { get; set; }

        string TreePath { get; }
    }
}
