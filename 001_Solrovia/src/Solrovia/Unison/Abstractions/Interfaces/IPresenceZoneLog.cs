using Solrovia.Unison.Abstractions.Enums;
using System;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Log row for one zone access; stores zone, user, card and operator names next to their keys.
    /// </summary>
    public interface IPresenceZoneLog : IDatabaseEntity
    {
        int PresenceZonePK { get; set; }

        /// <summary>
        /// This is the name of the Presence Zone during the time of
        /// logging, in the case that people renamed zones in-between.
        /// </summary>
        string PresenceZoneName { get; set; }
        int UserPK { get; set; }
        string UserName { get; set; }
        int CardPK { get; set; }
        string CardName { get; set; }
        /// <summary>
        /// AccessDate is when the access happened, while LogDate is when the row was written, and
        /// the two may differ.
        /// </summary>
        DateTime AccessDate { get; set; }
        PresenceZoneAccessType AccessType { get; set; }
        DateTime LogDate { get; set; }
        int OperatorPK { get; set; }
        string OperatorName { get; set; }
        /// <summary>
        /// Read-only row version, which callers never assign.
        /// </summary>
        long Version { get; }
    }
}
