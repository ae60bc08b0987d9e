/*
 * Links an alarm type to area of responsibility filters through an int FilterRowIdFlags, the same
 * field as on IAreaOfResponsibilityMember.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IAreaOfResponsibilityFilterAlarmType : IDatastoreEntity
    {
        int FilterRowIdFlags { get; set; }
    }
}
