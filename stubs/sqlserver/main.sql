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
