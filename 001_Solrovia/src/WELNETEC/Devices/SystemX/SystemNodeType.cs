/*
 * Numbers system node types 0 to 43; 2 and 4 have no member. Most items sit next to their folder,
 * but in no fixed order: AlarmQueue at 1 comes before AlarmQueueFolder at 3, while ReportFolder at
 * 27 comes before Report at 28.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum SystemNodeType
    {
        Root = 0,
        AlarmQueue = 1,
        AlarmQueueFolder = 3,
        /// <summary>
        /// ControlZone is 5 here but NT_ControlZone is 6 in SystemIcon.
        /// </summary>
        ControlZone = 5,
        ControlZoneFolder = 6,
        ToolFolder = 7,
        StepTool = 8,
        ImpulseTool = 9,
        FrequenceTool = 10,
        LatchTool = 11,
        CountTool = 12,
        OperatorGroup = 13,
        OperatorGroupFolder = 14,
        Expression = 15,
        ExpressionFolder = 16,
        Instruction = 17,
        InstructionFolder = 18,
        MailReceiver = 19,
        MailFolder = 20,
        AlarmCodeFolder = 21,
        AlarmCode = 22,
        ProgramTimeTable = 23,
        MailGroup = 24,
        ProgramTimeTableFolder = 25,
        Web = 26,
        ReportFolder = 27,
        Report = 28,
        PresenceZoneFolder = 29,
        PresenceZone = 30,
        GraphicTemplateInstanceFolder = 31,
        GraphicTemplateInstance = 32,
        ClientProgramLauncherTool = 33,
        ServerProgramLauncherTool = 34,
        ServerFolder = 35,
        DeviceServer = 36,
        DatabaseServer = 37,
        HostMachinesFolder = 38,
        HostMachine = 39,
        AreaOfResponsibilityFolder = 40,
        AreaOfResponsibility = 41,
        ActionPlanFolder = 42,
        ActionPlan = 43,
    }
}
