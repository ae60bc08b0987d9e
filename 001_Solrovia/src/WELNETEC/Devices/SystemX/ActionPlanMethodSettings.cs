/*
 * Indexes the single action plan method setting, ActionPlanSteps, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum ActionPlanMethodSettings
    {
        ActionPlanSteps = 0
    }
}
