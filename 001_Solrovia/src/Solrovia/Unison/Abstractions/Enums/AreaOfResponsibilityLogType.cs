/*
 * Numbers area of responsibility log entries.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum AreaOfResponsibilityLogType
    {
        None = 0,
        AssignedByLogin,
        AssignedByOperator,
        AssignedByFailover,
        /// <summary>
        /// Assign entries take 1 to 3 and unassign entries 11 to 15 by implicit numbering, so every
        /// unassign type is above DividerMarker (10) and every assign type below it.
        /// </summary>
        DividerMarker = 10,
        UnassignedByLogout,
        UnassignedByOperator,
        UnassignedByKick,
        UnassignedByTimeout,
        UnassignedByAppCrash
    }
}
