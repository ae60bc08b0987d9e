/*
 * Numbers the IDs of global settings, grouped by scope: user field options, card limits, alarm and
 * graphic colors, key commands, subscriber timing, client logging, user deletion, message broker,
 * map and KAI color settings. IDs are hand-picked, the source order does not match numeric order
 * in several places, and some members carry an EnumMember attribute for their serialized text.
 * Since C# accepts two members with the same value without error, a new ID must be checked against
 * the whole enum; each value currently appears once.
 */
using System.Runtime.Serialization;

namespace Solrovia.Unison.Abstractions.Enums
{
    public enum GlobalSettingID
    {
        // --
        // PinCode scope
        // --
        UserPinCodeLength = 10,

        UserPinCodeVisible = 20,

        UserPinCodeDesignGroup = 21,

        UserPinCodeUnique = 22,

        // --
        // User.ID Scope
        // --
        UserIDText = 30,

        /// <summary>
        /// The user field scopes step by 10 for Text, Mask and Index and put DesignGroup at +1 of
        /// the last, e.g. UserIDText 30, UserIDMask 40, UserIDIndex 50, UserIDDesignGroup 51.
        /// </summary>
        UserIDMask = 40,

        UserIDIndex = 50,

        UserIDDesignGroup = 51,

        // --
        // User.FirstName scope
        // --
        UserFirstNameText = 60,

        UserFirstNameMask = 70,

        UserFirstNameIndex = 80,

        UserFirstNameDesignGroup = 81,

        // --
        // User.LastName scope
        // --
        UserLastNameText = 90,

        /// <summary>
        /// The LastName scope differs: DesignGroup is 91, right after Text at 90, and Mask and
        /// Index follow at 100 and 110.
        /// </summary>
        UserLastNameDesignGroup = 91,

        UserLastNameMask = 100,

        UserLastNameIndex = 110,

        // --
        // User.UserValidUntil scope
        // --
        UserValidUntil = 111,

        /// <summary>
        /// IDs 111 to 115 fill the gap between the LastName scope and CardMaxInvalidAttempts at
        /// 120.
        /// </summary>
        UserValidUntilDesignGroup = 112,

        // --
        // User.UserValidFrom scope
        // --
        UserValidFromDesignGroup = 113,

        // --
        // User.UserAccess Scope
        // --
        UserAccessDesignGroup = 114,

        // --
        // User.AllowAutomaticDeletion scope
        // --
        UserAllowAutomaticDeletionDesignGroup = 115,

        //
        // Card
        //
        CardMaxInvalidAttempts = 120,

        // --
        // Alarm box coloring
        // --
        NewAlarm_ForeColor = 220,

        /// <summary>
        /// Alarm box colors come in pairs, ForeColor even and BackColor odd, in the state order
        /// New, Ack, Resetable, Reseted, Closed, spanning 220 to 229.
        /// </summary>
        NewAlarm_BackColor = 221,

        AckAlarm_ForeColor = 222,

        AckAlarm_BackColor = 223,

        ResetableAlarm_ForeColor = 224,

        ResetableAlarm_BackColor = 225,

        ResetedAlarm_ForeColor = 226,

        ResetedAlarm_BackColor = 227,

        ClosedAlarm_ForeColor = 228,

        ClosedAlarm_BackColor = 229,

        // --
        // Graphics fill color
        // --
        Graphic_Color_NewAlarm = 240,

        /// <summary>
        /// Graphic fill colors take 240 to 252 without gaps.
        /// </summary>
        Graphic_Color_AckAlarm = 241,

        Graphic_Color_ResetableAlarm = 242,

        Graphic_Color_ResetedAlarm = 243,

        Graphic_Color_ClosedAlarm = 244,

        Graphic_Color_Normal = 245,

        Graphic_Color_Normal_BlockedByZone = 246,

        Graphic_Color_Normal_Blocked = 247,

        Graphic_Color_Normal_Other = 248,

        Graphic_Color_Active = 249,

        Graphic_Color_Active_BlockedByZone = 250,

        Graphic_Color_Active_Blocked = 251,

        Graphic_Color_Active_Other = 252,

        KeyCommand_OpenExplorer = 300,

        KeyCommand_OpenNodes = 301,

        KeyCommand_OpenBlockNodes = 302,

        KeyCommand_OpenAlarm = 303,

        KeyCommand_OpenZones = 304,

        KeyCommand_OpenPresenceZones = 305,

        KeyCommand_OpenAccessLiveLog = 306,

        KeyCommand_OpenChangePasswordDialog = 307,

        /// <summary>
        /// KeyCommand_AckAlarm is 367, far from the other key commands at 300 to 307; 308 has no
        /// member.
        /// </summary>
        KeyCommand_AckAlarm = 367,

        Subscriber_PingInterval = 309,

        Subscriber_LockTimeout = 310,

        Subscriber_CleanSubscribersInterval = 311,

        Subscriber_CleanDeletesInterval = 312,

        SegmentationProfile_MustBeAttendedTimeOut = 313,

        Databases_Size_Limit = 314,

        Hidden_SystemNodeType = 315,

        AlarmPrint_ShowOnlyAlarmingNode = 316,

        AlarmPrint_HighlightAlarmingNode = 317,

        Graphic_SoftwareRendering = 318,

        ClientLogging_Destination = 319,
        /// <summary>
        /// WriteToFile 390, DebugLevel 391 and MinimumOperatorPasswordLength 384 are out of numeric
        /// order with ClientLogging_Destination at 319.
        /// </summary>
        ClientLogging_WriteToFile = 390,
        ClientLogging_DebugLevel = 391,
        MinimumOperatorPasswordLength = 384,

        /// <summary>
        /// The user deletion settings use 327 to 338 in mixed order, and 334 has no member.
        /// </summary>
        UserDeletion_InvalidUserManagement_IsEnabled = 327,

        UserDeletion_Frequency_Days = 328,

        UserDeletion_Time_Of_Day = 329,

        UserDeletion_Invalid_User_IsEnabled = 330,

        UserDeletion_Inactive_Card_IsEnabled = 331,

        UserDeletion_NoValid_Permission_IsEnabled = 336,

        /// <summary>
        /// EnumMember Value sets the text a DataContractSerializer writes in place of the member
        /// name, here a readable label instead of UserDeletion_Invalid_User_TimeLimit.
        /// </summary>
        [EnumMember(Value = "User is invalid")]
        UserDeletion_Invalid_User_TimeLimit = 332,

        [EnumMember(Value = "Card is inactive")]
        UserDeletion_Inactive_Card_TimeLimit = 333,

        [EnumMember(Value = "No Valid Permission")]
        UserDeletion_NoValid_Permission_TimeLimit = 335,

        UserDeletion_Batch_Size = 337,
        UserDeletion_Batch_Delay = 338,

        Format_By_Alarm_State = 340,

        Format_By_AlarmType_Priority = 341,

        AreaOfResponsibility_IsEnabled = 342,
        AreaOfResponsibility_IncludeAlarmTypes = 343,

        /// <summary>
        /// The message broker IDs 344 to 349 each carry an EnumMember Value, which replaces the
        /// member name when a DataContractSerializer writes them.
        /// </summary>
        [EnumMember(Value = "guest")]
        MessageBroker_UserName = 344,

        [EnumMember(Value = "guest")]
        MessageBroker_UserPassword = 345,

        [EnumMember(Value = "localhost")]
        MessageBroker_HostName = 346,

        [EnumMember(Value = "5672")]
        MessageBroker_Port = 347,

        [EnumMember(Value = "false")]
        MessageBroker_Durable = 348,

        [EnumMember(Value = "false")]
        MessageBroker_Autudelete = 349,

        EsriMap_MapPackageFile = 350,
        EsriMap_LocalServerAppDataFolder = 351,

        Enable_DeAck = 353,
        Enable_TakeOver = 354,
        IsAlarmsDetailsPanel_Enabled = 355,

        EnableTakeOver_ToDoAlarmAction = 357,
        EnableTakeOver_ToChangeAlarmState = 358,

        EnableAlarmAction_ForDetailPanel = 361,
        Enable_AckOnDoubleClickInAlarmList = 385,
        /// <summary>
        /// UnisonFeatureVersion 365 and ClosedAlarmsRetentionMinutes 366 sit among the map entries,
        /// whose IDs are spread over 359 to 381 and 386 to 388.
        /// </summary>
        UnisonFeatureVersion = 365,
        ClosedAlarmsRetentionMinutes = 366,

        Map_MinimumZoom_Scale = 359,
        Map_MaximumZoom_Scale = 360,

        Map_SymbolLocation = 362,

        Map_LicenseKey = 363,
        Map_NodeStatus = 364,
        Map_ShowSymbolByMapScale = 368,
        Map_DetailMaxScale = 369,
        Map_DetailMinScale = 370,
        Map_NavigationMaxScale = 371,
        Map_NavigationMinScale = 372,
        Map_DetailOverviewScale = 373,
        Map_DetailHighlightColor = 374,

        NotAllowCancellingSwitchingOperator = 375,

        Map_LineAlarmCircleSize = 376,
        Map_LineHighlightCircleSzie = 377,

        Map_KeepDetailLabelFontSizeUnchanged = 378,
        Map_KeepNavigationLabelFontSizeUnchanged = 379,
        Map_DetailLabelReferenceScale = 380,
        Map_NavigationLabelReferenceScale = 381,
        AoRLockScreenFailoverTimeoutSeconds = 382,

        Map_NodeAlarmCircleSize = 386,
        Map_NodeHighlightCircleSize = 387,
        Map_UnisonRenderingDefaultLayer = 388,
        UserField_ValidUntilFieldDefaultValue = 392,
        UserField_AccessFlagsFieldName = 393,
        UserField_AllowAutomaticDeletionFieldName = 394,
        AcknowledgeNodeAlarmsCommand = 395,
        KillNodeAlarmsCommand = 396,
        ViewAlarmResponsesCommand = 397,
        ViewNodeAlarmsCommand = 398,
        ViewNodeInformationCommand = 399,
        ViewNodeSettingsCommand = 400,
        AcquireVideoCommand = 401,
        ClearTheaterTrunkAssignmentCommand = 402,
        RejectNodeAlarmsCommand = 403,
        /// <summary>
        /// The KAI color IDs run 404 to 427 without gaps; the command IDs before them use 395 to
        /// 403.
        /// </summary>
        KAI_ALRM_CRITICAL_BGCOLOR = 404,
        KAI_ALRM_CRITICAL_FONTCOLOR = 405,
        KAI_ALRM_MAJOR_BGCOLOR = 406,
        KAI_ALRM_MAJOR_FONTCOLOR = 407,
        KAI_ALRM_MINOR_BGCOLOR = 408,
        KAI_ALRM_MINOR_FONTCOLOR = 409,
        KAI_ALRM_INF_BGCOLOR = 410,
        KAI_ALRM_INF_FONTCOLOR = 411,
        KAI_ALRM_NONE_BGCOLOR = 412,
        KAI_ALRM_NONE_FONTCOLOR = 413,
        KAI_CONST_NODE_COREMISMATCH_BGCOLOR = 414,
        KAI_CONST_NODE_UNDEFINED_BGCOLOR = 415,
        KAI_CONST_NODE_EXTERNAL_BGCOLOR = 416,
        KAI_CONST_NODE_HIDDEN_BGCOLOR = 417,
        KAI_CONST_NODE_ISA_BGCOLOR = 418,
        KAI_CONST_STATE_DIALING_BGCOLOR = 419,
        KAI_CONST_STATE_BUSY_BGCOLOR = 420,
        KAI_CONST_STATE_TALKING_BGCOLOR = 421,
        KAI_CONST_STATE_RINGING_BGCOLOR = 422,
        KAI_CONST_STATE_DISCONNECTED_BGCOLOR = 423,
        KAI_CONST_STATE_TEST_BGCOLOR = 424,
        KAI_CONST_STATE_ASSIGNED_BGCOLOR = 425,
        KAI_CONST_STATE_IDLE_BGCOLOR = 426,
        KAI_CONST_TROUBLE_COLOR = 427,

        /// <summary>
        /// Start and end bounds of a block from 10000 to 12000, well above every single ID, so
        /// single IDs should stay below 10000 to keep clear of it.
        /// </summary>
        UserFieldTabs_Start = 10000,
        UserFieldTabs_End = 12000,
    }
}
