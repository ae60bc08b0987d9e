/*
 * Holds the single ScheduleMethod permission, with the value 0.
 */
namespace Solrovia.Unison.Abstractions.Client
{
    public enum ScheduleMethodsPermission
    {
        ScheduleMethod = 0
    }
}
