/*
 * Describes the statuses a reader device can hold as boolean flags, tagged by
 * SsmsDeviceTypeStatuses with SSMNodeType.READER_DEVICE and inheriting ComError from SsmsStatuses.
 * The properties are plain auto-properties, so all their meaning lives in attributes, which C#
 * exposes only through reflection. Each flag lists the response codes that set it, clear it or
 * toggle it, with plain or access toggles as separate kinds. Many flags also carry an alarm
 * category, and some door flags name synonym status properties. One response code can appear on
 * several flags, so a single code can change more than one of them.
 */
using Solrovia.Unison.Abstractions.Enums;
using SSMS.Schema.Nodes;
using SSMS.Schema.Statuses;

namespace SSMS.Schema.Statuses
{
    /// <summary>
    /// Reader Semantics
    /// </summary>
    [SsmsDeviceTypeStatuses(SSMNodeType.READER_DEVICE)]
    public class ReaderStatuses : SsmsStatuses
    {
        /// <summary>
        /// This is the only flag in this class filed under the Miscellaneous alarm category, and it
        /// has no activity attribute, so no response code is attached to it.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.Miscellaneous)]
        public bool UnknownReaderEvent { get; set; }

        /// <summary>
        /// From here on, most flags pair an alarm category with one SsmsToggleAccessActivity code.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17012)]
        public bool IdsCodeBlocked { get; set; }
        
        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17013)]
        public bool IdsCodeInvalid { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17266)]
        public bool IdsPinBlocked { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17014)]
        public bool LoginDeniedNoAreaRights { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17015)]
        public bool LoginDeniedFullyArmed { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17016)]
        public bool LoginDeniedSystemDisarmed { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17017)]
        public bool LoginDeniedNoScheduledCommands { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17018)]
        public bool LoginDeniedNoAreaRightsPresently { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17217)]
        public bool AntiPassbackHard { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17249)]
        public bool AntiPassbackSoft { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17225)]
        public bool WrongIssueNumber { get; set; }
        /// <summary>
        /// Flags without an SsmsAlarmCategory, like this one, still map a response code through
        /// their activity attribute but name no alarm category. SsmsAlarmCategory does not allow
        /// multiple uses, so no flag can have two categories.
        /// </summary>
        [SsmsToggleAccessActivity(17215)]
        public bool ValidCardTransaction { get; set; }

        [SsmsToggleAccessActivity(17230)]
        public bool DoorNotOpened { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17268)]
        public bool NotYetValid { get; set; }
        /// <summary>
        /// NodeLockoutCleared and RequestNodeLockout use SsmsToggleActivity, which records
        /// ActivityType.Toggle. The card events around them use SsmsToggleAccessActivity, which
        /// records ActivityType.ToggleAccess.
        /// </summary>
        [SsmsToggleActivity(18020)]
        public bool NodeLockoutCleared { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleActivity(19568)]
        public bool RequestNodeLockout { get; set; }

        /// <summary>
        /// UserCodeLockout and Duress are the only two flags filed under ForcedEntry.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.ForcedEntry)]
        [SsmsToggleAccessActivity(21868)]
        public bool UserCodeLockout { get; set; }

        [SsmsToggleAccessActivity(17219)]
        public bool CardCommand { get; set; }

        [SsmsToggleAccessActivity(17227)]
        public bool KeycardSetIn { get; set; }
        
        [SsmsToggleAccessActivity(17259)]
        public bool KeycardSetOut { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17242)]
        public bool DeletedForPin { get; set; }

        [SsmsToggleAccessActivity(17260)]
        public bool FloorAccess { get; set; }
        [SsmsToggleAccessActivity(17232)]
        public bool WrongPin { get; set; }
        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17236)]
        public bool AtWrongTime { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17239)]
        public bool AtWrongDoor { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17240)]
        public bool WrongCustomerCode { get; set; }

        [SsmsToggleAccessActivity(17238)]
        public bool AccessGranted { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.ForcedEntry)]
        [SsmsToggleAccessActivity(17270)]
        public bool Duress { get; set; }

        /// <summary>
        /// Set by 9552 or 17510 and cleared by 9551, 9550 or 17513. Because 17513 is also the set
        /// code of DoorInsecure, that one code clears DoorForced while setting DoorInsecure.
        /// SsmsSynonymEvents names four sibling door flags; that attribute always records
        /// ActivityType.Clear with no response code. The synonym lists are not mirrored:
        /// DoorInsecure has no list of its own, and DoorHeldOpen's list leaves it out.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.DoorUnsecured)]
        [SsmsSetActivity(9552)]
        [SsmsClearActivity(9551)]
        [SsmsClearActivity(9550)]
        [SsmsSetActivity(17510)]
        [SsmsClearActivity(17513)]
        [SsmsSynonymEvents(new [] { nameof(DoorHeldOpen), nameof(DoorOpen), nameof(DoorOpenWithTamper), nameof(DoorInsecure) })]
        public bool DoorForced { get; set; }

        /// <summary>
        /// DoorInsecure shares its clear code 19564 with LockMonitorOpen, so that code clears both
        /// flags.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.DoorUnsecured)]
        [SsmsSetActivity(17513)]
        [SsmsClearActivity(19564)]
        public bool DoorInsecure { get; set; }

        /// <summary>
        /// Code 9550 clears this flag as well as DoorForced, DoorOpen, DoorOpenWithTamper and
        /// DoorClosedWithTamper, so a single 9550 can drop all five door states together.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsSetActivity(9554)]
        [SsmsClearActivity(9553)]
        [SsmsClearActivity(9550)]
        [SsmsSetActivity(17519)]
        [SsmsClearActivity(17507)]
        [SsmsSynonymEvents(new [] { nameof(DoorForced), nameof(DoorOpen), nameof(DoorOpenWithTamper) })]
        public bool DoorHeldOpen { get; set; }

        [SsmsSetActivity(19566)]
        [SsmsClearActivity(19564)]
        public bool LockMonitorOpen { get; set; }

        /// <summary>
        /// Its clear code 19833 also clears both door monitor circuit flags and both door tamper
        /// flags.
        /// </summary>
        [SsmsSetActivity(9549)]
        [SsmsClearActivity(9550)]
        [SsmsSetActivity(19821)]
        [SsmsClearActivity(19833)]
        public bool DoorOpen { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsSetActivity(19823)]
        [SsmsClearActivity(19833)]
        [SsmsClearActivity(19824)]
        public bool DoorMonitorCircuitOpen { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsSetActivity(19827)]
        [SsmsClearActivity(19833)]
        [SsmsClearActivity(19824)]
        public bool DoorMonitorCircuitShorted { get; set; }

        /// <summary>
        /// The exit button flags share clear codes. 17772 clears ExitButtonInAlarm,
        /// ExitButtonCircuitOpen and ExitButtonCircuitShorted, while 17773 clears only the first
        /// two. ExitButtonOpen clears on its own code, 17764.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsSetActivity(17761)]
        [SsmsClearActivity(17772)]
        [SsmsClearActivity(17773)]
        public bool ExitButtonInAlarm { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsSetActivity(17775)]
        [SsmsClearActivity(17772)]
        [SsmsClearActivity(17773)]
        public bool ExitButtonCircuitOpen { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsSetActivity(17779)]
        [SsmsClearActivity(17772)]
        public bool ExitButtonCircuitShorted { get; set; }

        [SsmsSetActivity(17774)]
        [SsmsClearActivity(17764)]
        public bool ExitButtonOpen { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsSetActivity(19817)]
        [SsmsClearActivity(19818)]
        public bool ExistOpenWithTamper { get; set; }

        /// <summary>
        /// Two SsmsToggleAccessActivity attributes, permitted by AllowMultiple, let either 9606 or
        /// 17237 toggle this flag. UnknownCardIdentifier does the same with 21845 and 9624.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(9606)]
        [SsmsToggleAccessActivity(17237)]
        public bool UnknownCard { get; set; }

        /// <summary>
        /// Tamper and ReaderTamper carry the same set and clear codes, so each of those codes
        /// changes both flags. Only Tamper adds the SsmsReservedEvent link to
        /// EventGlobalType.Tampered.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsReservedEvent(EventGlobalType.Tampered)]
        [SsmsSetActivity(9565)]
        [SsmsClearActivity(9564)]
        [SsmsSetActivity(21619)]
        [SsmsClearActivity(21614)]
        public bool Tamper { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17784)]
        public bool CardExpired { get; set; }

        [SsmsToggleAccessActivity(16708)]
        public bool AccessDenied { get; set; }

        [SsmsToggleAccessActivity(17224)]
        public bool WrongHandTemplate { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17228)]
        public bool LostCard { get; set; }

        [SsmsToggleAccessActivity(17241)]
        public bool UnknownFingerPrint { get; set; }

        [SsmsToggleAccessActivity(17257)]
        public bool ValidAccessAtInReader { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(17262)]
        public bool Inactive { get; set; }

        [SsmsToggleAccessActivity(17263)]
        public bool ValidAccessAtOutReader { get; set; }

        [SsmsToggleAccessActivity(17271)]
        public bool Cardwatch { get; set; }

        [SsmsToggleAccessActivity(17509)]
        public bool DoorReclosed { get; set; }

        [SsmsToggleAccessActivity(17527)]
        public bool AlarmPanelArmDisarm { get; set; }

        [SsmsSetActivity(17528)]
        [SsmsClearActivity(17529)]
        public bool EntryTimerExpired { get; set; }

        [SsmsToggleAccessActivity(18800)]
        public bool UserPinChanged { get; set; }

        /// <summary>
        /// DoorOpenWithTamper and DoorClosedWithTamper exclude each other through their codes:
        /// 19810 sets this flag and clears the other, and 19816 does the reverse. Code 19820 clears
        /// this flag together with DoorMonitorOpen.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsSetActivity(19810)]
        [SsmsClearActivity(19820)]
        [SsmsClearActivity(9550)]
        [SsmsClearActivity(19833)]
        [SsmsClearActivity(19816)]
        [SsmsSynonymEvents(new [] { nameof(DoorHeldOpen), nameof(DoorOpen), nameof(DoorForced) })]
        public bool DoorOpenWithTamper { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsSetActivity(19816)]
        [SsmsClearActivity(19810)]
        [SsmsClearActivity(9550)]
        [SsmsClearActivity(19833)]
        public bool DoorClosedWithTamper { get; set; }

        [SsmsSetActivity(19822)]
        [SsmsClearActivity(19820)]
        public bool DoorMonitorOpen { get; set; }

        [SsmsToggleAccessActivity(20080)]
        public bool ReaderPairPoweredDown { get; set; }

        [SsmsToggleAccessActivity(20584)]
        public bool RemotePinHighInformation { get; set; }
        
        [SsmsToggleAccessActivity(21083)]
        public bool SearchRequired { get; set; }

        [SsmsToggleAccessActivity(21876)]
        public bool DoorSetTo { get; set; }

        [SsmsSetActivity(17253)]
        [SsmsClearActivity(17252)]
        public bool CardHolderActivatedToggleMode { get; set; }

        [SsmsToggleAccessActivity(17267)]
        public bool CardSuspended { get; set; }

        [SsmsToggleAccessActivity(17158)]
        public bool DoorPreHeldTimerExpires { get; set; }

        [SsmsToggleAccessActivity(17520)]
        public bool DoorPreHeldTimerStart { get; set; }

        [SsmsToggleAccessActivity(17272)]
        public bool GrantedAccessExtendedDoorTime { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsSetActivity(9565)]
        [SsmsClearActivity(9564)]
        [SsmsSetActivity(21619)]
        [SsmsClearActivity(21614)]
        public bool ReaderTamper { get; set; }

        [SsmsSetActivity(21605)]
        [SsmsClearActivity(21604)]
        public bool ToggleModeActivatedEnabled { get; set; }

        [SsmsAlarmCategory(GlobalAlarmType.AccessControlAlarm)]
        [SsmsToggleAccessActivity(21845)]
        [SsmsToggleAccessActivity(9624)]
        public bool UnknownCardIdentifier { get; set; }
    }
}
