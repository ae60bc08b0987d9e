/*
 * Numbers expression node kinds: And and Or at 0 and 1, then four condition kinds from 2 to 5.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum ExpressionType
    {
        And = 0,
        Or = 1,
        NodePropertyCondition = 2,
        AlarmType = 3,
        AlarmState = 4,
        TermCondition = 5,
    }
}
