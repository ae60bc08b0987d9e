/*
 * Declares an empty public class with no members or behaviour.
 */
namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public class IScheduleWriter
    {
    }
}
