namespace Solrovia.Unison.Common.Reserved.States
{
    /// <summary>
    /// Marks a status bag whose statuses are global (shared by every driver).
    /// </summary>
    public interface IGlobalState
    {
    }

    /// <summary>
    /// Each status is a separate flag that starts false. Nothing here stops contradictory pairs
    /// such as EarlyArm and LateArm from being set together.
    /// </summary>
    public class GlobalAreaStates : IGlobalState
    {
        public bool AreaDisarm { get; set; }
        public bool LateArm { get; set; }
        public bool LateDisarm { get; set; }
        public bool EarlyArm { get; set; }
        public bool EarlyDisarm { get; set; }
        public bool OutsideScheduleDisarm { get; set; }
        public bool PartialArm { get; set; }
        public bool ArmFail { get; set; }
        public bool RecentArm { get; set; }
    }

    public class GlobalCameraStates : IGlobalState
    {
        public bool VideoLoss { get; set; }
    }

    public class GlobalDeviceStates : IGlobalState
    {
        public bool Tamper { get; set; }
        public bool PowerFail { get; set; }
        public bool BatteryFail { get; set; }
    }

    /// <summary>
    /// Granted and denied flags are independent, and AccessGranted and AccessDenied can both be
    /// true, so neither may be read as the negation of the other.
    /// </summary>
    public class GlobalDoorStates : IGlobalState
    {
        public bool Open { get; set; }
        public bool Force { get; set; }
        public bool Ajar { get; set; }
        public bool AccessGranted { get; set; }
        public bool AccessGrantedUnderDuress { get; set; }
        public bool AccessGrantedAntiPassback { get; set; }
        public bool AccessDenied { get; set; }
        public bool AccessDeniedCardBlocked { get; set; }
        public bool AccessDeniedCardExpired { get; set; }
        public bool AccessDeniedCardLost { get; set; }
        public bool AccessDeniedCardCanceled { get; set; }
        public bool AccessDeniedInvalidSchedule { get; set; }
        public bool AccessDeniedInvalidReader { get; set; }
        public bool AccessDeniedCardNotProgrammed { get; set; }
        public bool AccessNotTaken { get; set; }
        public bool AccessDeniedAntiPassback { get; set; }
    }

    /// <summary>
    /// Trouble and its open and short circuit variants are separate flags; setting a variant does
    /// not set Trouble.
    /// </summary>
    public class GlobalInputStates : IGlobalState
    {
        public bool Active { get; set; }
        public bool Trouble { get; set; }
        public bool TroubleOpenCircuit { get; set; }
        public bool TroubleShortCircuit { get; set; }
    }

    public class GlobalOutputStates : IGlobalState
    {
        public bool Active { get; set; }
    }
}
