/*
 * Client configuration stored as XML under a Guid ConfigID.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface IClientConfig : IDatastoreEntity
    {
        string XmlData { get; set; }

        Guid ConfigID { get; set; }
    }
}
