/*
 * Defines the command payloads used by the SSMS schema. Every type here derives from
 * GeneralCommand, and only OutputCommands adds members of its own. Every other subclass has an
 * empty body and carries just the inherited CommandToExecute string, so the class chosen is the
 * only thing that tells one command from another. Code that consumes these objects has to branch
 * on the runtime type, or be handed an exact subclass, to know which action is meant. Renaming or
 * removing a subclass therefore changes which command a caller can express, even though no data
 * changes.
 */
namespace SSMS.Schema.Commands
{
    /// <summary>
    /// Abstract base, so a bare GeneralCommand cannot be created. A caller has to pick a concrete
    /// subclass, and that subclass names the command, while this base supplies the shared text
    /// field.
    /// </summary>
    public abstract class GeneralCommand
    {
        /// <summary>
        /// The only data most commands carry. It has no initializer and no checks, so it stays null
        /// until set, and any string, including an empty one, is accepted as is.
        /// </summary>
        public string CommandToExecute { get; set; }
    }

    /// <inheritdoc />
    public class ReaderCommands : GeneralCommand
    { }

    
    /// <inheritdoc />
    public class DoorCommands : GeneralCommand
    { }

    
    /// <inheritdoc />
    public class CameraCommands : GeneralCommand
    { }
    
    
    /// <inheritdoc />
    public class FloorCommands : GeneralCommand
    { }
    
    /// <inheritdoc />
    public class InputCommands : GeneralCommand
    { }
    
    /// <inheritdoc />
    public class IntrusionAreaCommands : GeneralCommand
    { }
    
    
    
    
    /// <inheritdoc />
    public class OutputCommands : GeneralCommand
    {
        /// <summary>
        /// Integer half of the pair that only output commands carry. It parallels ValueOne on the
        /// Output node, but here it has no default and starts at 0.
        /// </summary>
        public int ValueOne { get; set; }

        /// <summary>
        /// Text half of the output pair, parallel to ValueTwo on the Output node. Unlike there, it
        /// has no default and stays null until assigned.
        /// </summary>
        public string ValueTwo { get; set; }
    }


    /// <inheritdoc />
    public class ActivateToggleModeCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class CardCommandModeOffCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class CardCommandModeOnCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class CardOnlyCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class CardPinCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class CustCodeOnlyCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class CustCodeOnlyNoStoreCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class DeactivateToggleModeCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class DisableFingerprintModeCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class DisablePushButtonCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class DisableReaderCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class DoorPropOffCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class DoorPropOnCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class EnablePushButtonCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class EnableReaderCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class GrantAccessCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class KeycardInCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class KeycardModeOffCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class KeycardModeOnCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class KeycardOutCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class LockDoorCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class OfficeModeOffCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class PCDoorControlOffCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class PCDoorControlOnCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class RandomSearchOffCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class RandomSearchOnCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class ReenableStoppedCardsCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class RemoveIDSBlockCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class ReturnToScheduleCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class SingleFingerprintModeCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class TwoFingerprintsModeCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class UnlockDoorCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class UserCodePINCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class UserCodeDisableCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class UserCodeOnlyCommand : GeneralCommand
    { }

    /// <inheritdoc />
    public class DisableMonitorPoint_CommandInput : GeneralCommand
    { }

    /// <inheritdoc />
    public class EnableMonitorPoint_CommandInput : GeneralCommand
    { }

    /// <inheritdoc />
    public class ReturnToSchedule_CommandInput : GeneralCommand
    { }

    /// <inheritdoc />
    public class OutputOff_CommandOutput : GeneralCommand
    { }

    /// <inheritdoc />
    public class OutputOn_CommandOutput : GeneralCommand
    { }

    /// <inheritdoc />
    public class OutputPulse_CommandOutput : GeneralCommand
    { }

    /// <inheritdoc />
    public class ReturnToSchedule_CommandOutput : GeneralCommand
    { }
}
