/*
 * Numbers reserved device events in bands of hundreds: status events below 100, inputs from 100,
 * output at 200, doors from 300, device faults from 400, camera at 500 and arming from 600.
 */
namespace WELNETEC.Devices.Reserved
{
    public enum ReservedEvent
    {
        InternalError = 0,
        ComError = 1,
        Blocked = 2,
        DisarmedByZone = 3,
        ZoneDisarmed = 4,
        Undefined = 5,
        Disarmed = 6,
        Disabled = 7,
        BlockStatus = 8,
        DeviceSystemStatus = 9,
        DeviceWarningStatus = 10,
        SubSystemStatus = 11,
        /// <summary>
        /// DisarmInHardware is 20, set apart from the status events numbered 0 to 11.
        /// </summary>
        DisarmInHardware = 20,
        InputActive = 100,
        InputTrouble = 101,
        InputTroubleOpenCircuit = 102,
        InputTroubleShortCircuit = 103,
        OutputActive = 200,
        DoorOpen = 300,
        DoorForce = 301,
        DoorAjar = 302,
        /// <summary>
        /// Granted door results run from 350 and denied results from 360. DoorAccessNotTaken, at
        /// 368, falls inside the denied run.
        /// </summary>
        DoorAccessGranted = 350,
        DoorAccessGrantedUnderDuress = 351,
        DoorAccessGrantedAntiPassback = 352,
        DoorAccessDenied = 360,
        DoorAccessDeniedCardBlocked = 361,
        DoorAccessDeniedCardExpired = 362,
        DoorAccessDeniedCardLost = 363,
        DoorAccessDeniedCardCanceled = 364,
        DoorAccessDeniedScheduleInvalid = 365,
        DoorAccessDeniedInvalidReader = 366,
        DoorAccessDeniedCardNotProgrammed = 367,
        DoorAccessNotTaken = 368,
        DoorAccessDeniedAntiPassback = 369,
        DeviceTamper = 400,
        DevicePowerFail = 401,
        DeviceBatteryFail = 402,
        CameraVideoLoss = 500,
        LateArm = 600,
        LateDisarm = 601,
        EarlyArm = 602,
        EarlyDisarm = 603,
        OutsideScheduleDisarm = 604,
        PartialArm = 605,
        ArmFail = 606,
        RecentArm = 607,
        /// <summary>
        /// 999 is the largest value named here; every other member is below 700.
        /// </summary>
        MaxReservedEvent = 999
    }
}
