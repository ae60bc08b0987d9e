/*
 * Enums whose members number from zero; all of them except ManageAlarmsParam give these values
 * explicitly.
 */
namespace WELNETEC.Devices.Reserved
{
    public enum BlockParam
    {
        UntilDate = 0
    }

    public enum CardWizardParam
    {
        CardNumber = 0,
        SystemNumber = 1,
        VersionNumber = 2,
        MiscNumber = 3
    }

    public enum CustomBlockParam
    {
        EventPKList = 0,
        UntilDate = 1
    }

    public enum EncodeCardParam
    {
        Card = 0,
        User = 1,
        UserDataFields = 2,
        AutoEject = 3
    }

    public enum EventAlarmChangeRequestParams
    {
        Dictionary = 0,
        VisibleEvents = 1
    }

    /// <summary>
    /// With no explicit values, members number from zero in declared order, so EventPkList is 0 and
    /// TakeOver is 6, and reordering them changes the numbers.
    /// </summary>
    public enum ManageAlarmsParam
    {
        EventPkList,
        Reset,
        Close,
        Acknowledge,
        DeAcknowledge,
        Forced,
        TakeOver
    }

    public enum NodeCreateRequestParams
    {
        NodeTypePK = 0
    }
}
