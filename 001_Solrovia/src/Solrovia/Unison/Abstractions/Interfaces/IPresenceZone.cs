namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Zone that tracks who is currently inside; timeout and rejection are set per zone.
    /// </summary>
    public interface IPresenceZone : IDatastoreEntity
    {
        /// <summary>
        /// Setting a timeout overrides the global timeout in
        /// login workstation / logon zones. After this many seconds, the user will be automatically logged out of the
        /// zone (whether there's a corresponding logoff reader or not).
        /// </summary>
        int TimeOutSeconds { get; set; }

        /// <summary>
        /// When false, log and allow (but do not log if true)
        /// </summary>
        bool Rejecting { get; set; }
    }
}
