using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Alarms
{
    /// <summary>
    /// Allows alarms to be queryed
    /// </summary>
    public interface IAlarmProvider
    {
        /// <summary>
        /// A single alarm with a primary key
        /// </summary>
        /// <param name="pk">The primary key</param>
        /// <returns>The alarm, or null</returns>
        AlarmInfo WithPk(int pk);

        /// <summary>
        /// Alarms with a similar cookie
        /// </summary>
        /// <param name="cookieSearch">The cookie to search for</param>
        /// <returns>Alarms with cookies similair to the given value</returns>
        IEnumerable<AlarmInfo> WhereCookieContains(string cookieSearch);

    }
}
