/*
 * Numbers system methods 2 to 38 with explicit values. 0, 1, 14, 24, 30, 34 and 36 have no member,
 * so each new method needs a value chosen by hand.
 */
namespace WELNETEC.Devices.SystemX
{
    public enum SystemMethod
    {
        ActivateTool = 2,
        DeactivateTool = 3,
        SetCountTool = 4,
        CountUp = 5,
        CountDown = 6,
        BackupMain = 7,
        BackupLog = 8,
        ArchiveLog = 9,
        ShowInstruction = 10,
        SendMail = 11,
        ShowAlarmCode = 12,
        ShowWeb = 13,
        SendReport = 15,
        PrintReport = 16,
        GetPrinters = 17,
        ShowTemplateGraphics = 18,
        ChangeTemplateGraphicsNodes = 19,
        LaunchClientProgram = 20,
        LaunchServerProgram = 21,
        ChangeAdvancedTemplateGraphicsNodes = 22,
        ResetAdvancedTemplateGraphicsNodes = 23,
        AutoAssignSegmentationProfiles = 25,
        BlockClient = 26,
        UnBlockClient = 27,
        /// <summary>
        /// The dynamic-argument launchers are 28 and 29, apart from the plain launchers at 20 and
        /// 21.
        /// </summary>
        LaunchClientProgramWithDynamicArguments = 28,
        LaunchServerProgramWithDynamicArguments = 29,
        BlockUser = 31,
        UnBlockUser = 32,
        TestDbConnection = 33,
        ShowActionPlan = 35,
        CreateShadowAlarm = 37,
        NotifyShadowAlarm = 38,
    }
}
