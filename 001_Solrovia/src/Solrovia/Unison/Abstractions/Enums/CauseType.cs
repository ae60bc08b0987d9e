/*
 * Numbers whether a cause is an alarm, a method or both.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum CauseType
    {
        Alarm = 0, 
        Method = 1,
        Both = 2
    }
}
