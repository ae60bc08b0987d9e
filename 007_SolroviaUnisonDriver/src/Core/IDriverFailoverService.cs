namespace Solrovia.Unison.Driver.Core
{
    /// <summary>
    /// Provides some notifications and funcion to perform failover.
    /// </summary>
    public interface IDriverFailoverService
    {
        /// <summary>
        /// Sets the driver instance into failover mode
        /// or turn off the failover mode depending on the value of the isInFailoverMode.
        /// </summary>
        /// <param name="isInFailoverMode">Value indicates which mode the driver instance will use. true - failover mode, false - normal mode.</param>
        void TriggerFailover(bool isInFailoverMode);
    }
}
