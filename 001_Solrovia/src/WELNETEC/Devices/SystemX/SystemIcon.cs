/*
 * Numbers system icons 0 to 42 under the prefixes NT_, EV_, M_ and E_. The numbering ignores the
 * prefixes, e.g. EV_ControlZonePreWarning at 7 sits between NT_ControlZone at 6 and M_Activate at
 * 10.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum SystemIcon
    {
        NT_Root = 0,
        NT_AlarmQueue = 1,
        NT_TimeTable = 2, 
        NT_Folder = 5,
        /// <summary>
        /// NT_ControlZone is 6 while SystemNodeType.ControlZone is 5, so icon numbers and node type
        /// numbers do not line up.
        /// </summary>
        NT_ControlZone = 6,
        EV_ControlZonePreWarning = 7,
        M_Activate = 10,
        M_Deactivate = 11,
        M_SetValue = 12,
        EV_ToolActive = 14,
        NT_OperatorGroup = 15,
        NT_Expression = 16,
        M_Backup = 17,
        E_Error = 18,
        E_Info = 19,
        NT_Instruction = 20,
        NT_Mail = 21,
        NT_Group = 22,
        NT_Web = 23,
        E_NewAlarms = 24,
        E_AckedAlarms = 25,
        E_ResetableAlarms = 26,
        E_CloseableAlarms = 27,
        NT_Report = 28,
        M_Print = 30,
        NT_PresenceZone = 31,
        NT_Tool_Counter = 32,
        NT_Tool_Frequency = 33,
        NT_Tool_Implulse = 34,
        NT_Tool_Step = 35,
        NT_Tool_Switch = 36,
        NT_GraphicTemplateInstance = 37,
        NT_DeviceServer = 38,
        NT_DatabaseServer = 39,
        NT_ClientMachineFolder = 40,
        NT_ClientMachine = 41,
        NT_AreaOfResponsibility = 42,

    }
}
