using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Core.Licensing
{
    /// <summary>
    /// Provide interface to get leftover hours of unison servers.
    /// </summary>
    public interface IUnisonServersInfoProvider
    {
        /// <summary>
        /// Provide a method to get left hours of unison servers.
        /// </summary>
        /// <param name="serversSignatureList">The list of servers' signature that you want to know about their leftover hours.</param>
        /// <returns>
        /// Returns a dictionary. The key is the signature of server and the value is the left hours.
        /// </returns>
        Dictionary<string, int> GetServersLeftHours(List<string> serversSignatureList);

        /// <summary>
        /// Provide a method to get left hours of all unison servers.
        /// </summary>
        /// <param name="serversSignatureList">The list of servers' signature that you want to know about their leftover hours.</param>
        /// <returns>
        /// Returns a dictionary. The key is the signature of server and the value is the left hours.
        /// </returns>
        Dictionary<string, int> GetAllServersLeftHours(List<string> serversSignatureList);
    }

}
