/*
 * Named card with a status, raw binary data, four number strings, a comment and XML data. It also
 * counts invalid attempts, and LastChanged is read-only.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;
    using Solrovia.Unison.Abstractions.Enums;

    public interface ICard : INamedEntity
    {
        CardStatus Status { get; set; }

        byte[] BinaryCardData { get; set; }

        string SystemNumber { get; set; }

        string CardNumber { get; set; }

        string VersionNumber { get; set; }

        string MiscNumber { get; set; }

        string Comment { get; set; }

        string XmlData { get; set; }

        /// <summary>
        /// InvalidAttempts is settable, so whatever code uses this interface keeps the count up to
        /// date.
        /// </summary>
        int InvalidAttempts { get; set; }

        DateTime LastChanged { get; }
    }
}
