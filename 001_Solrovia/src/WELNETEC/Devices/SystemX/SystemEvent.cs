/*
 * Numbers system events 2 to 36; 0, 1 and 29 have no member. The values differ from the matching
 * SystemIcon members, e.g. ControlZonePreWarning is 2 here but EV_ControlZonePreWarning is 7
 * there, so an icon cannot be taken from an event by number.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum SystemEvent
    {
        ControlZonePreWarning = 2,
        ToolActive = 3,
        ExpressionActive = 4,
        MainBackupProgress = 5,
        LogBackupProgress = 6,
        LogArchiveProgress = 7,
        MainBackupError = 8,
        LogBackupError = 9,
        LogArchiveError = 10,
        MailError = 11,
        MailSent = 12,
        NewAlarms = 13,
        AckedAlarms = 14,
        ResetableAlarms = 15,
        CloseableAlarms = 16,
        PresenceZoneCount = 17,
        LoggedInCount = 18,
        NotLoggedIn = 19,
        HiMemUsage = 20,
        ProgramLaunchError = 21,
        TableSeedWarning = 22,
        MaintenanceError = 23,
        ClocksDiffWarning = 24,
        UnAttendedSegmentationProfile = 25,
        UnlockedOperatorClients = 26,
        UnisonClientCrash = 27,
        ClientMachineBlockStatus = 28,
        UnisonServiceFail = 30,
        LockedOperatorClients = 31,
        AreaOfResponsibilityUnderstaffed = 32,
        DriversGracePeriodWarning = 33,
        NodeLimitExceededWarning = 34,
        LicenseInvalid = 35,
        AreaOfResponsibilityOperatorCount = 36
    }
}
