/*
 * Numbers, from 0 to 26 without gaps, the events that can trigger an action, from state changes
 * and alarm steps to manual, graphic and shortcut inputs.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum ActionTriggerCode
    {
        None = 0,
        On = 1,
        Off = 2,
        AlarmActive = 3,
        AlarmInactive = 4,
        Acknowledge = 5,
        Reset = 6,
        Close = 7,
        Manual = 8,
        /// <summary>
        /// Values 9 to 11 are the forced manual triggers, named after the step they come before.
        /// </summary>
        ManualForcedBeforeClose = 9,
        ManualForcedBeforeReset = 10,
        ManualForcedBeforeAck = 11,
        AlarmFirstActive = 12,
        AlarmFirstInactive = 13,
        MethodCall = 14,
        GraphicsSingleClick = 15,
        GraphicsDoubleClick = 16,
        AlarmDialogOpened = 17,
        AlarmDialogClosed = 18,
        KeyShortcut = 19,
        ManualOverrideOn = 20,
        ManualOverrideOff = 21,
        ManualTimeExtendIn = 22,
        ManualTimeExtendOut = 23,
        ManualTimeExtendOverride = 24,
        ManualTimeExtendReturn = 25,
        ManualResetTimeExtension = 26,
    }
}
