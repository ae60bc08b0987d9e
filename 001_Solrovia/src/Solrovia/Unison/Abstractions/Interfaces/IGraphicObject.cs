/*
 * Graphic object identified by its element Guid.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface IGraphicObject : IDatastoreEntity
    {
        Guid ElementGuid { get; set; }
    }
}
