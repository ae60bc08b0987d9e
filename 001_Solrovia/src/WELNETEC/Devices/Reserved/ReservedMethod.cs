namespace WELNETEC.Devices.Reserved
{
    /// <summary>
    /// Numbers reserved device methods 0 to 27; 11 and 18 have no member. The values follow no
    /// grouping, so, for example, Block is 16 while Deblock is 6.
    /// </summary>
    public enum ReservedMethod
    {
        RestartDevice = 0,
        GetEventStatus = 1,
        NotifyAlarmAck = 2,
        NotifyAlarmReset = 3,
        NodeCreateRequest = 4,
        CustomBlock = 5,
        Deblock = 6,
        SystemBlock = 7,
        SystemUnblock = 8,
        GetBlockStatus = 9,
        CardWizard = 10,
        ArmZone = 12,
        DisarmZone = 13,
        ActivateExpression = 14,
        DeactivateExpression = 15,
        Block = 16,
        Disable = 17,
        GetNodeInfoText = 19,
        EncodeCard = 20,
        EventAlarmChangeRequest = 21,
        ManageAlarms = 22,
        Arm = 23,
        Enable = 24,
        DisarmToTime = 25,
        DisableToTime = 26,
        EnableNormal = 27,
    }
}
