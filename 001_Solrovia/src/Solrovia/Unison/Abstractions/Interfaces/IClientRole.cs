/*
 * Named client role holding XML data, a screenshot and a Guid ClientID.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface IClientRole : INamedEntity
    {
        string XmlData { get; set; }

        byte[] ScreenShot { get; set; }

        Guid ClientID { get; set; }
    }
}
