/*
 * Result codes of a Service Broker check: ready, or one of two conditions found.
 */
namespace WELNETEC.DataAccessLayer
{
    public enum CheckServiceBrokerResult
    {
        Ready = 0,
        ServiceBrokerWasDisabled = 1,
        DatabaseHadInvalidDboLogin = 2,
    }
}
