-- The tables of the platform's main database that the About dialog, setup (driver registration)
-- and the card-profile property page use, for the SQL Server stand-in in stubs/sqlserver.
-- Generated from the EF mapping of 016/006 (store model) and the LINQ mapping of 003
-- (WELNETEC4MainMapping). Column types are SQL Server type names; the stand-in reads them.
--   About dialog: DeviceServer, Node.
--   Setup: DeviceType, TermTemplate, Icon, NodeType, NodeTypeParamDesc, Event, EventValueDesc,
--     Method, MethodParamDesc, UserDataField, ManualNodeType, NodeTypeEvent, TermTemplateConfig,
--     NodeTypeMethod, AlarmType, Term, Node, Device, ProfileAccess; snapshot SQL also NodeParam,
--     NodeData, NodeReference, NodeRelation.
--   Card-profile page: CardProfile, CardProfileField.
-- CreateVersion, Version and ChangeDate are computed by SQL Server; the defaults stand in for that.

CREATE TABLE AlarmType (
    pk integer PRIMARY KEY,
    Name nvarchar(512) NOT NULL,
    Description "nvarchar(max)" NOT NULL,
    Enabled bit NOT NULL,
    AlarmQueue_fk int NOT NULL,
    TestAlarmQueue_fk int,
    RecycleMode int NOT NULL,
    ReservedID int,
    Priority int NOT NULL,
    AutoAck bit NOT NULL,
    AutoReset bit NOT NULL,
    AutoClose bit NOT NULL,
    Folder_fk int,
    SegmentationProfile_fk int,
    AutoGraphic int NOT NULL,
    NewColor int,
    AcknowledgedColor int,
    ResettableColor int,
    ClosableColor int,
    CreateVersion bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL,
    Version bigint NOT NULL DEFAULT 0,
    IsDeleted bit NOT NULL
);

CREATE TABLE CardProfile (
    pk integer PRIMARY KEY,
    Name nvarchar(512) NOT NULL,
    Folder_fk int,
    SegmentationProfile_fk int,
    CreateVersion bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL,
    Version bigint NOT NULL DEFAULT 0,
    IsDeleted bit NOT NULL
);

CREATE TABLE CardProfileField (
    pk integer PRIMARY KEY,
    CardProfile_fk int NOT NULL,
    FieldType int NOT NULL,
    StartPos int NOT NULL,
    FieldLength int NOT NULL,
    InputFormat int NOT NULL,
    FieldData varbinary(16),
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL,
    IsDeleted bit NOT NULL
);

CREATE TABLE Device (
    pk integer PRIMARY KEY,
    DeviceType_fk int NOT NULL,
    Calendar_fk int NOT NULL,
    TermTemplate_fk int,
    DebugLevel int NOT NULL,
    DebugToFile bit NOT NULL,
    EnableCleanup bit NOT NULL,
    KeepLogs int NOT NULL,
    CleanupTime int NOT NULL,
    Enabled bit NOT NULL,
    EnableTransmissionLog bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL,
    Version bigint NOT NULL DEFAULT 0,
    IsDeleted bit NOT NULL
);

CREATE TABLE DeviceServer (
    pk integer PRIMARY KEY,
    IsDefault bit NOT NULL,
    Node_fk int NOT NULL,
    TimeoutSeconds int NOT NULL,
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE DeviceType (
    pk integer PRIMARY KEY,
    DeviceTypeID uniqueidentifier COLLATE NOCASE NOT NULL,
    Name nvarchar(512) NOT NULL,
    ExePath nvarchar(512) NOT NULL,
    ExeVersion nvarchar(512) NOT NULL,
    TypeClass int NOT NULL,
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE Event (
    pk integer PRIMARY KEY,
    DeviceType_fk int NOT NULL,
    Icon_fk int NOT NULL,
    Name nvarchar(512) NOT NULL,
    EventID int NOT NULL,
    DefaultValue int NOT NULL,
    EventFlags int NOT NULL,
    DesignerGroup varchar(255),
    ModePriority int NOT NULL,
    EventGlobalType int NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL,
    Version bigint NOT NULL DEFAULT 0,
    IsDeleted bit NOT NULL
);

CREATE TABLE EventValueDesc (
    pk integer PRIMARY KEY,
    Event_fk int NOT NULL,
    Icon_fk int NOT NULL,
    Name "nvarchar(max)",
    Value int NOT NULL,
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE Icon (
    pk integer PRIMARY KEY,
    DeviceType_fk int NOT NULL,
    IconData "varbinary(max)" NOT NULL,
    IconType int NOT NULL,
    IconID int NOT NULL,
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE ManualNodeType (
    pk integer PRIMARY KEY,
    ChildType_fk int NOT NULL,
    ParentType_fk int NOT NULL,
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE Method (
    pk integer PRIMARY KEY,
    DeviceType_fk int NOT NULL,
    Icon_fk int NOT NULL,
    Name nvarchar(512) NOT NULL,
    MethodID int NOT NULL,
    PPageURL varchar(512) NOT NULL,
    MethodFlags int NOT NULL,
    QueueID int,
    DesignerGroup varchar(255) NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL,
    Version bigint NOT NULL DEFAULT 0,
    IsDeleted bit NOT NULL
);

CREATE TABLE MethodParamDesc (
    pk integer PRIMARY KEY,
    Method_fk int NOT NULL,
    DataType int NOT NULL,
    DescID int NOT NULL,
    Name varchar(512) NOT NULL,
    DefaultValue "nvarchar(max)" NOT NULL,
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE Node (
    pk integer PRIMARY KEY,
    Device_fk int NOT NULL,
    Parent_fk int,
    NodeType_fk int NOT NULL,
    GraphicView_fk int,
    Name nvarchar(512) NOT NULL,
    Description "nvarchar(max)" NOT NULL,
    Label nvarchar(512) NOT NULL,
    FullName nvarchar(1027) NOT NULL,
    TreePath varchar(128) NOT NULL,
    NodeFlags int NOT NULL,
    Init bit NOT NULL,
    Enabled bit NOT NULL,
    MethodCallCauseMode int NOT NULL,
    DesignerGroup varchar(255) NOT NULL,
    Folder_fk int,
    SegmentationProfile_fk int,
    CreateVersion bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL,
    IsDeleted bit NOT NULL,
    Version bigint NOT NULL DEFAULT 0
);

CREATE TABLE NodeData (
    pk integer PRIMARY KEY,
    Node_fk int NOT NULL,
    Name varchar(255),
    Value "nvarchar(max)",
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE NodeParam (
    pk integer PRIMARY KEY,
    Node_fk int NOT NULL,
    NodeTypeParamDesc_fk int NOT NULL,
    Value "nvarchar(max)",
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE NodeReference (
    pk integer PRIMARY KEY,
    LocalType int NOT NULL,
    OwnerNode_fk int NOT NULL,
    ReferencePK int NOT NULL,
    ReferenceTable varchar(255),
    Settings "varchar(max)",
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE NodeRelation (
    pk integer PRIMARY KEY,
    OwnerNode_fk int NOT NULL,
    TargetNode_fk int NOT NULL,
    LocalType int NOT NULL,
    GlobalType int NOT NULL,
    Settings "nvarchar(max)" NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL,
    IsDeleted bit NOT NULL,
    Version bigint NOT NULL DEFAULT 0
);

CREATE TABLE NodeType (
    pk integer PRIMARY KEY,
    DeviceType_fk int NOT NULL,
    Icon_fk int NOT NULL,
    DefaultSymbol_fk int,
    Name nvarchar(512) NOT NULL,
    NodeTypeID int NOT NULL,
    Category int NOT NULL,
    TypeFlags int NOT NULL,
    PPageURL varchar(512) NOT NULL,
    DesignerGroup varchar(255) NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL,
    Version bigint NOT NULL DEFAULT 0,
    IsDeleted bit NOT NULL
);

CREATE TABLE NodeTypeEvent (
    pk integer PRIMARY KEY,
    Event_fk int NOT NULL,
    NodeType_fk int NOT NULL,
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE NodeTypeMethod (
    pk integer PRIMARY KEY,
    NodeType_fk int NOT NULL,
    Method_fk int NOT NULL,
    ControlEvent_fk int,
    Comparator int NOT NULL,
    Constant int NOT NULL,
    IsDeleted bit NOT NULL,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    CreateVersion bigint NOT NULL DEFAULT 0,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE NodeTypeParamDesc (
    pk integer PRIMARY KEY,
    DataType int NOT NULL,
    DefaultValue "nvarchar(max)",
    DescID int NOT NULL,
    Name "varchar(max)",
    NodeType_fk int NOT NULL,
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE ProfileAccess (
    pk integer PRIMARY KEY,
    DetailID int NOT NULL,
    LimitTerm_fk int,
    OperatorGroup_fk int NOT NULL,
    Profile_fk int,
    ToBeElevated bit NOT NULL,
    ViewID uniqueidentifier COLLATE NOCASE NOT NULL,
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE Term (
    pk integer PRIMARY KEY,
    AlarmType_fk int,
    Expression_fk int,
    Node_fk int NOT NULL,
    Event_fk int NOT NULL,
    Constant int NOT NULL,
    Comparator int NOT NULL,
    Priority int,
    IncDelay int NOT NULL,
    DecDelay int NOT NULL,
    Log bit NOT NULL,
    Hidden bit NOT NULL,
    ShowInGraphics bit NOT NULL,
    SymbolID int,
    ShowInMap bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL,
    IsDeleted bit NOT NULL,
    Version bigint NOT NULL DEFAULT 0
);

CREATE TABLE TermTemplate (
    pk integer PRIMARY KEY,
    Name nvarchar(512) NOT NULL,
    DeviceType_fk int NOT NULL,
    Folder_fk int,
    SegmentationProfile_fk int,
    IsDefault bit NOT NULL,
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL
);

CREATE TABLE TermTemplateConfig (
    pk integer PRIMARY KEY,
    TermTemplate_fk int NOT NULL,
    NodeType_fk int NOT NULL,
    Event_fk int NOT NULL,
    AlarmType_fk int,
    Constant int NOT NULL,
    Comparator int NOT NULL,
    Priority int,
    IncDelay int NOT NULL,
    DecDelay int NOT NULL,
    Log bit NOT NULL,
    IsDeleted bit NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    Version bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ShowInGraphics bit NOT NULL,
    ShowInMap bit NOT NULL,
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL,
    SymbolID int
);

CREATE TABLE UserDataField (
    pk integer PRIMARY KEY,
    Name nvarchar(512) NOT NULL,
    FieldType int NOT NULL,
    IsUnique bit NOT NULL,
    IsRequired bit NOT NULL,
    IsHidden bit NOT NULL,
    InputMask "nvarchar(max)" NOT NULL,
    PossibleValues "nvarchar(max)" NOT NULL,
    DesignerGroup varchar(255) NOT NULL,
    DeviceType_fk int,
    UserDataFieldID int,
    MinValue int,
    MaxValue int,
    DefaultValue "nvarchar(max)",
    Description "nvarchar(max)" NOT NULL,
    CreateVersion bigint NOT NULL DEFAULT 0,
    sqlversion timestamp NOT NULL DEFAULT (randomblob(8)),
    ChangeDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ChangeFlags bigint NOT NULL,
    Version bigint NOT NULL DEFAULT 0,
    IsDeleted bit NOT NULL
);

-- The platform's own rows, which every driver's setup maps to: the global alarm types (ReservedID
-- = GlobalAlarmType) and the reserved driver's device type with the statuses, commands and
-- schedule node type that 017's ReservedSchemaBuilder declares, as the driver framework's
-- registration writes them.
INSERT INTO AlarmType (pk, Name, Description, Enabled, AlarmQueue_fk, TestAlarmQueue_fk, RecycleMode, ReservedID, Priority, AutoAck, AutoReset, AutoClose, Folder_fk, SegmentationProfile_fk, AutoGraphic, NewColor, AcknowledgedColor, ResettableColor, ClosableColor, ChangeFlags, IsDeleted) VALUES
(1, 'FireAlarm', '', 1, 1, NULL, 0, 0, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(2, 'Assault', '', 1, 1, NULL, 0, 1, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(3, 'DisorderAlarm', '', 1, 1, NULL, 0, 2, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(4, 'PanicAlarm', '', 1, 1, NULL, 0, 3, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(5, 'Intrusion', '', 1, 1, NULL, 0, 4, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(6, 'AccessControlAlarm', '', 1, 1, NULL, 0, 5, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(7, 'Evacuation', '', 1, 1, NULL, 0, 6, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(8, 'EnvironmentAlarm', '', 1, 1, NULL, 0, 7, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(9, 'EnvironmentWarning', '', 1, 1, NULL, 0, 8, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(10, 'Tamper', '', 1, 1, NULL, 0, 9, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(11, 'Fault', '', 1, 1, NULL, 0, 10, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(12, 'ZoneArmingError', '', 1, 1, NULL, 0, 11, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(13, 'ServiceAlarm', '', 1, 1, NULL, 0, 12, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(14, 'SystemErrorCritical', '', 1, 1, NULL, 0, 13, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(15, 'SystemError', '', 1, 1, NULL, 0, 14, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(16, 'SystemWarning', '', 1, 1, NULL, 0, 15, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(17, 'SystemMessage', '', 1, 1, NULL, 0, 16, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(18, 'FirePrewarning', '', 1, 1, NULL, 0, 17, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(19, 'FireHeavyAlarm', '', 1, 1, NULL, 0, 18, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(20, 'FireDependentAlarm', '', 1, 1, NULL, 0, 19, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(21, 'FireAlertAnnunciationAlarm', '', 1, 1, NULL, 0, 20, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(22, 'SystemWarningMultiAlarm', '', 1, 1, NULL, 0, 21, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(23, 'SystemMessageMultiAlarm', '', 1, 1, NULL, 0, 22, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(24, 'AlarmPanelEventMultiAlarm', '', 1, 1, NULL, 0, 23, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(25, 'ComError', '', 1, 1, NULL, 0, 24, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(26, 'ComWarning', '', 1, 1, NULL, 0, 25, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(27, 'Configuration', '', 1, 1, NULL, 0, 26, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(28, 'NodeBusy', '', 1, 1, NULL, 0, 27, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(29, 'NodeError', '', 1, 1, NULL, 0, 28, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(30, 'ALERT', '', 1, 1, NULL, 0, 29, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(31, 'DEPENDENT_SUMMARY', '', 1, 1, NULL, 0, 30, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(32, 'Miscellaneous', '', 1, 1, NULL, 0, 31, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(33, 'ForcedEntry', '', 1, 1, NULL, 0, 32, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0),
(34, 'DoorUnsecured', '', 1, 1, NULL, 0, 33, 0, 0, 0, 0, NULL, NULL, 0, NULL, NULL, NULL, NULL, 0, 0);

INSERT INTO DeviceType (pk, DeviceTypeID, Name, ExePath, ExeVersion, TypeClass, IsDeleted, ChangeFlags) VALUES
(1, '34c2b880-677a-48ed-b3d0-eb715ed50c07', 'Reserved', '', '1.0.0.0', 2, 0, 0);

INSERT INTO Event (pk, DeviceType_fk, Icon_fk, Name, EventID, DefaultValue, EventFlags, DesignerGroup, ModePriority, EventGlobalType, ChangeFlags, IsDeleted) VALUES
(1, 1, 1, 'GlobalNodeStatuses.InternalError', 0, 0, 0, '', 0, 0, 0, 0),
(2, 1, 1, 'GlobalNodeStatuses.ComError', 1, 0, 128, '', 20, 0, 0, 0),
(3, 1, 1, 'GlobalNodeStatuses.Disarm', 2, 0, 128, '', 10, 0, 0, 0),
(4, 1, 1, 'GlobalNodeStatuses.DisarmedByArea', 3, 0, 128, '', 10000, 0, 0, 0),
(5, 1, 1, 'GlobalNodeStatuses.HardwareAreaDisarm', 4, 0, 0, '', 0, 0, 0, 0),
(6, 1, 1, 'GlobalNodeStatuses.Undefined', 5, 0, 128, '', 30, 0, 0, 0),
(7, 1, 1, 'GlobalNodeStatuses.Disable', 7, 0, 128, '', 10002, 0, 0, 0),
(8, 1, 1, 'GlobalNodeStatuses.DisarmStatus', 8, 0, 0, '', 0, 0, 0, 0),
(9, 1, 1, 'GlobalNodeStatuses.DisarmInHardware', 20, 0, 128, '', 10003, 0, 0, 0),
(10, 1, 1, 'GlobalAreaStates.AreaDisarm', 6, 0, 128, '', 10001, 0, 0, 0),
(11, 1, 1, 'GlobalAreaStates.LateArm', 600, 0, 0, '', 10001, 0, 0, 0),
(12, 1, 1, 'GlobalAreaStates.LateDisarm', 601, 0, 0, '', 10001, 0, 0, 0),
(13, 1, 1, 'GlobalAreaStates.EarlyArm', 602, 0, 0, '', 10001, 0, 0, 0),
(14, 1, 1, 'GlobalAreaStates.EarlyDisarm', 603, 0, 0, '', 10001, 0, 0, 0),
(15, 1, 1, 'GlobalAreaStates.OutsideScheduleDisarm', 604, 0, 0, '', 10001, 0, 0, 0),
(16, 1, 1, 'GlobalAreaStates.PartialArm', 605, 0, 0, '', 10001, 0, 0, 0),
(17, 1, 1, 'GlobalAreaStates.ArmFail', 606, 0, 0, '', 10001, 0, 0, 0),
(18, 1, 1, 'GlobalAreaStates.RecentArm', 607, 0, 0, '', 10001, 0, 0, 0),
(19, 1, 1, 'GlobalCameraStates.VideoLoss', 500, 0, 128, '', 100, 0, 0, 0),
(20, 1, 1, 'GlobalDeviceStates.Tamper', 400, 0, 132, '', 100, 0, 0, 0),
(21, 1, 1, 'GlobalDeviceStates.PowerFail', 401, 0, 132, '', 100, 0, 0, 0),
(22, 1, 1, 'GlobalDeviceStates.BatteryFail', 402, 0, 132, '', 100, 0, 0, 0),
(23, 1, 1, 'GlobalDoorStates.Open', 300, 0, 128, '', 100, 0, 0, 0),
(24, 1, 1, 'GlobalDoorStates.Force', 301, 0, 132, '', 100, 0, 0, 0),
(25, 1, 1, 'GlobalDoorStates.Ajar', 302, 0, 132, '', 100, 0, 0, 0),
(26, 1, 1, 'GlobalDoorStates.AccessGranted', 350, 0, 0, '', 0, 0, 0, 0),
(27, 1, 1, 'GlobalDoorStates.AccessGrantedUnderDuress', 351, 0, 0, '', 0, 0, 0, 0),
(28, 1, 1, 'GlobalDoorStates.AccessGrantedAntiPassback', 352, 0, 0, '', 0, 0, 0, 0),
(29, 1, 1, 'GlobalDoorStates.AccessDenied', 360, 0, 0, '', 0, 0, 0, 0),
(30, 1, 1, 'GlobalDoorStates.AccessDeniedCardBlocked', 361, 0, 0, '', 0, 0, 0, 0),
(31, 1, 1, 'GlobalDoorStates.AccessDeniedCardExpired', 362, 0, 0, '', 0, 0, 0, 0),
(32, 1, 1, 'GlobalDoorStates.AccessDeniedCardLost', 363, 0, 0, '', 0, 0, 0, 0),
(33, 1, 1, 'GlobalDoorStates.AccessDeniedCardCanceled', 364, 0, 0, '', 0, 0, 0, 0),
(34, 1, 1, 'GlobalDoorStates.AccessDeniedInvalidSchedule', 365, 0, 0, '', 0, 0, 0, 0),
(35, 1, 1, 'GlobalDoorStates.AccessDeniedInvalidReader', 366, 0, 0, '', 0, 0, 0, 0),
(36, 1, 1, 'GlobalDoorStates.AccessDeniedCardNotProgrammed', 367, 0, 0, '', 0, 0, 0, 0),
(37, 1, 1, 'GlobalDoorStates.AccessNotTaken', 368, 0, 0, '', 0, 0, 0, 0),
(38, 1, 1, 'GlobalDoorStates.AccessDeniedAntiPassback', 369, 0, 0, '', 0, 0, 0, 0),
(39, 1, 1, 'GlobalInputStates.Active', 100, 0, 132, '', 100, 0, 0, 0),
(40, 1, 1, 'GlobalInputStates.Trouble', 101, 0, 132, '', 100, 0, 0, 0),
(41, 1, 1, 'GlobalInputStates.TroubleOpenCircuit', 102, 0, 132, '', 100, 0, 0, 0),
(42, 1, 1, 'GlobalInputStates.TroubleShortCircuit', 103, 0, 132, '', 100, 0, 0, 0),
(43, 1, 1, 'GlobalOutputStates.Active', 200, 0, 132, '', 200, 0, 0, 0);

INSERT INTO Icon (pk, DeviceType_fk, IconData, IconType, IconID, IsDeleted, ChangeFlags) VALUES
(1, 1, X'89504e470d0a1a0a0000000d49484452000000100000001008060000001ff3ff610000000467414d410000b18f0bfc6105000000017352474200aece1ce9000000206348524d00007a26000080840000fa00000080e8000075300000ea6000003a98000017709cba513c0000001c49444154388d63fcffff3f0325808922dda3068c1a306ac020320000639a031db63c34ba0000000049454e44ae426082', 0, 1, 0, 0);

INSERT INTO Method (pk, DeviceType_fk, Icon_fk, Name, MethodID, PPageURL, MethodFlags, QueueID, DesignerGroup, ChangeFlags, IsDeleted) VALUES
(1, 1, 1, 'NodeCreateRequest', 4, '', 1048576, NULL, '__00', 0, 0),
(2, 1, 1, 'DisarmCustom', 5, '', 0, -1, 'z01', 0, 0),
(3, 1, 1, 'CardWizard', 10, '', 1048576, -3, '__00', 0, 0),
(4, 1, 1, 'DisarmDefault', 16, '', 0, -1, '__.01', 0, 0),
(5, 1, 1, 'DisarmAll', 17, '', 0, -1, '__.02', 0, 0),
(6, 1, 1, 'EncodeCard', 20, '', 1048576, NULL, '__00', 0, 0),
(7, 1, 1, 'EventAlarmChangeRequest', 21, '', 1048576, NULL, '__00', 0, 0),
(8, 1, 1, 'ManageAlarms', 22, '', 0, NULL, 'z00', 0, 0),
(9, 1, 1, 'RestartDriver', 0, '', 0, NULL, '__00', 0, 0),
(10, 1, 1, 'GetEventStatus', 1, '', 1048576, NULL, '__00', 0, 0),
(11, 1, 1, 'NotifyAlarmAck', 2, '', 1048576, NULL, '__00', 0, 0),
(12, 1, 1, 'NotifyAlarmReset', 3, '', 1048576, NULL, '__00', 0, 0),
(13, 1, 1, 'Arm', 6, '', 0, -1, '__.00', 0, 0),
(14, 1, 1, 'SystemDisarm', 7, '', 0, -2, '__.03', 0, 0),
(15, 1, 1, 'SystemArm', 8, '', 0, -2, '__.04', 0, 0),
(16, 1, 1, 'GetBlockStatus', 9, '', 1048576, NULL, '__00', 0, 0),
(17, 1, 1, 'ArmArea', 12, '', 0, -4, '__.07', 0, 0),
(18, 1, 1, 'DisarmArea', 13, '', 0, -4, '__.08', 0, 0),
(19, 1, 1, 'ActivateExpression', 14, '', 1048576, -8, '__09', 0, 0),
(20, 1, 1, 'DeactivateExpression', 15, '', 1048576, -8, '__10', 0, 0),
(21, 1, 1, 'GetNodeInfoText', 19, '', 1048576, NULL, '__10', 0, 0);

INSERT INTO MethodParamDesc (pk, Method_fk, DataType, DescID, Name, DefaultValue, IsDeleted, ChangeFlags) VALUES
(1, 1, 1, 0, 'NodeTypePk', '0', 0, 0),
(2, 2, 1, 0, 'EventPkList', '', 0, 0),
(3, 2, 1, 1, 'UntilDate', '', 0, 0),
(4, 3, 1, 0, 'CardNumber', '', 0, 0),
(5, 3, 1, 1, 'SystemNumber', '', 0, 0),
(6, 3, 1, 2, 'VersionNumber', '', 0, 0),
(7, 3, 1, 3, 'MiscNumber', '', 0, 0),
(8, 4, 1, 0, 'UntilDate', '', 0, 0),
(9, 5, 1, 0, 'UntilDate', '', 0, 0),
(10, 6, 1, 0, 'Card', '', 0, 0),
(11, 6, 1, 1, 'User', '', 0, 0),
(12, 6, 1, 2, 'UserDataFields', '', 0, 0),
(13, 6, 1, 3, 'AutoEject', '0', 0, 0),
(14, 7, 1, 0, 'Dictionary', '', 0, 0),
(15, 8, 1, 0, 'EventPkList', '', 0, 0),
(16, 8, 1, 1, 'Reset', '0', 0, 0),
(17, 8, 1, 2, 'Close', '0', 0, 0),
(18, 8, 1, 3, 'DeAcknowledge', '0', 0, 0),
(19, 8, 1, 4, 'Acknowledge', '0', 0, 0),
(20, 8, 1, 5, 'Forced', '0', 0, 0);

INSERT INTO NodeType (pk, DeviceType_fk, Icon_fk, DefaultSymbol_fk, Name, NodeTypeID, Category, TypeFlags, PPageURL, DesignerGroup, ChangeFlags, IsDeleted) VALUES
(1, 1, 1, NULL, 'Access Schedule', 3, 14, 589824, 'ppage', '', 0, 0);

INSERT INTO NodeTypeParamDesc (pk, DataType, DefaultValue, DescID, Name, NodeType_fk, IsDeleted, ChangeFlags) VALUES
(1, 1, '0', 1, 'DefaultLevel', 1, 0, 0);

INSERT INTO TermTemplate (pk, Name, DeviceType_fk, Folder_fk, SegmentationProfile_fk, IsDefault, IsDeleted, ChangeFlags) VALUES
(1, 'Reserved', 1, NULL, NULL, 1, 0, 0);
