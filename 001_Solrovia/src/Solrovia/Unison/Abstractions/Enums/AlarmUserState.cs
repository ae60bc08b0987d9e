/*
 * Numbers five alarm states, New at 0 up to Closed at 4.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum AlarmUserState
    {
        New = 0,
        Acknowledged = 1,
        Resettable = 2,
        Closable = 3,
        Closed = 4,
    }
}
