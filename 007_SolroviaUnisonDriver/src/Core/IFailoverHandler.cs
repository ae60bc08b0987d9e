namespace Solrovia.Unison.Driver.Core
{
    /// <summary>
    /// Failover handler interface
    /// </summary>
    public interface IFailoverHandler
    {
        /// <summary>
        /// Failover method to check if the failover needs to be performed
        /// </summary>
        void Failover();
    }
}
