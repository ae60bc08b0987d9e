/*
 * Indexes the single action plan node setting, ActionPlanSteps, at 0.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum ActionPlanNodeSettings
    {
        ActionPlanSteps = 0
    }
}
