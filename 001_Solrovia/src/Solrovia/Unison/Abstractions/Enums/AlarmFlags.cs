/*
 * Alarm options as single-bit values 1, 2, 4 and 8, which can be combined with |, e.g. DisableAck
 * | DisableClose is 5.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum AlarmFlags
    {
        None = 0,

        DisableAck = 1,

        DisableReset = 2,

        DisableClose = 4,

        IsShadow = 8,
    }
}
