/*
 * Numbers subscriber states: running 0, unavailable 1, terminated 2.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum SubscriberState
    {
        Running = 0,
        Unavailable = 1,
        Terminated = 2
    }
}
