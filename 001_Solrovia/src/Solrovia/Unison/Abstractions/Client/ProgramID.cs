/*
 * Groups fixed identifiers into five static classes: four hold Guid fields for dock panels, shared
 * handlers, program-level items and views, and one holds an integer offset for method permissions.
 * Each class parses its readonly fields once, when the class is initialized, and callers compare
 * the resulting Guids by value. The literals mix upper and lower case and appear with or without
 * braces; Guid parsing accepts all these forms, so neither case nor braces affects equality.
 * Uniqueness is kept only by the literals themselves, and one value appears in two classes.
 */
using System;

namespace Solrovia.Unison.Abstractions.Client
{
    /// <summary>
    /// Two names, AlarmQueue and MapNavigation, also exist in ViewID; only MapNavigation has the
    /// same value in both classes.
    /// </summary>
    public static class DockPanelID
    {
        public static readonly Guid AccessLiveLog = new Guid("{0D6707D8-0F03-4865-94AA-7253293DE465}");
        public static readonly Guid AlarmList = new Guid("{25D5E37E-1BAF-4094-8AA8-0CFB51A97FA1}");
        public static readonly Guid AlarmLiveLog = new Guid("{1554E73A-0BC0-45ed-A6D2-A3CC5DA0FA70}");
        /// <summary>
        /// Differs from ViewID.AlarmQueue, so a check against one of these never matches the other.
        /// </summary>
        public static readonly Guid AlarmQueue = new Guid("{E52E9576-A1FF-449c-8F82-C568D6FB2C9E}");
        public static readonly Guid BlockedNodes = new Guid("{742BF58A-2539-42c1-B416-053A4079F6E7}");
        public static readonly Guid GraphicView = new Guid("{D9BC9FAF-2745-45fa-AB36-7706EC7DFBE0}");
        public static readonly Guid NewGraphicView = new Guid("{9F676D38-45C7-4F01-A28B-161AA45A0861}");
        /// <summary>
        /// Inside this class the simple name DateTime refers to this field and hides
        /// System.DateTime, so code added here that needs the type must qualify it.
        /// </summary>
        public static readonly Guid DateTime = new Guid("{81F9AFC4-29DD-453d-9C14-6D56FA22538B}");
        public static readonly Guid NodesView = new Guid("{CCDF6E79-D718-4d02-908A-D5E8D10947BC}");
        public static readonly Guid Zones = new Guid("{3111418C-70D3-41e5-9F82-2777C352F620}");
        public static readonly Guid PresenceZones = new Guid("{9C706B92-4A2A-473f-B7C7-3463E8A6D8CC}");
        public static readonly Guid ViewMethodPPage = new Guid("{2EA22AC8-0095-11E1-90E7-7EB14824019B}");
        /// <summary>
        /// Shares every digit with AlarmList except the first (3 versus 2) and the last (2 versus
        /// 1), which is enough to keep the two values distinct in equality checks.
        /// </summary>
        public static readonly Guid SelectedSegmentationProfile = new Guid("{35D5E37E-1BAF-4094-8AA8-0CFB51A97FA2}");
        public static readonly Guid Help = new Guid("{F6601A1C-4555-4ADF-B56B-C0E0499F797A}");
        public static readonly Guid CommunicationLiveLog = new Guid("{C8C15390-A40F-4A38-A6E6-19C7E5843DF2}");
        /// <summary>
        /// Differs from CommunicationLiveLog only in the second character (C9 versus C8), so the
        /// two panels still have distinct identifiers.
        /// </summary>
        public static readonly Guid OverviewLiveLog = new Guid("{C9C15390-A40F-4A38-A6E6-19C7E5843DF2}");
        public static readonly Guid MapDetailedView = new Guid("{A2F4CBB4-80E0-406B-9DAE-DBCAC8F7B089}");
        /// <summary>
        /// Same value as ViewID.MapNavigation, so a Guid taken from either field equals the other,
        /// and a lookup keyed only by Guid cannot tell this panel from that view.
        /// </summary>
        public static readonly Guid MapNavigation = new Guid("{7E885A2D-457E-4FB2-B3C3-78CE77CC3490}");
        /// <summary>
        /// Lowercase literal; parsing ignores case, so it equals the uppercase spelling of the same
        /// digits.
        /// </summary>
        public static readonly Guid VMS = new Guid("{dca6043e-5d7a-43a8-ace4-944c09556cb2}");
        /// <summary>
        /// This field, AlarmDetailDockView below and ViewID.AlarmDetails hold three different
        /// values, so each name must be matched to its own field.
        /// </summary>
        public static readonly Guid AlarmDetailsView = new Guid("{462B9B34-23A0-41E5-90CA-80D027008155}");
        public static readonly Guid UnisonServiceMonitor = new Guid("{C48646F1-20F5-408C-920A-47F8DEE085D9}");
        public static readonly Guid AlarmDetailDockView = new Guid("{F61B99FE-3CDD-4526-899F-6B2945E133F4}");
    }

    /// <summary>
    /// None of these values repeats a value from the other classes here, so these identifiers
    /// cannot collide with a panel or view identifier.
    /// </summary>
    public static class GlobalID
    {
        public static readonly Guid AlarmHandler = new Guid("{D2ED7108-CD42-42e9-BA07-A709206A6C9F}");
        public static readonly Guid GraphicHandler = new Guid("{2A02FA6C-1847-4ea9-893C-D0664A024F10}");
        public static readonly Guid NodeMethod = new Guid("{6A8BF650-2B8F-43d9-98CD-70EA6C931216}");
        public static readonly Guid ScheduledMethod = new Guid("{6ca19452-2db7-4c4a-8ee0-9b98d78264e7}");
        public static readonly Guid NodeNote = new Guid("{E28811DD-1035-479C-8404-D8F3EC0312E2}");
        public static readonly Guid TransactionsHandler = new Guid("{9890CE11-7904-405E-A3AE-4F189BA6CA48}");
        public static readonly Guid AlarmNote = new Guid("{D943DC06-E639-44C4-B6DA-F0746431715D}");
        public static readonly Guid NodePropertyDefinition = new Guid("{F058741D-031C-4F79-ADD6-287830F30F3A}");
    }

    /// <summary>
    /// Not a Guid: an expression-bodied property returning 10000 on every read. Being get-only it
    /// cannot be assigned, and not being const it cannot appear where a constant expression is
    /// required, such as a case label.
    /// </summary>
    public static class MethodPermission
    {
        public static int MethodOffset => 10000;
    }

    /// <summary>
    /// Holds two identifiers, both braced uppercase literals distinct from every other value in
    /// these classes.
    /// </summary>
    public static class ProgramID
    {
        public static readonly Guid MainMenuItems = new Guid("{7830EB6F-B552-4809-BF02-FEBB0EB0E3E3}");
        public static readonly Guid ProgramOptions = new Guid("{907A78B1-2ACF-470e-8908-BD09B87C0D52}");
    }

    /// <summary>
    /// Most log views come as a pair, a log and its query, each with its own value, as with
    /// AlarmLog and AlarmLogQuery.
    /// </summary>
    public static class ViewID
    {
        public static readonly Guid AccessGroup = new Guid("{BBF636D6-7BFB-4a1c-989B-E6C060D18FFD}");
        public static readonly Guid AccessLogQuery = new Guid("{356295E9-4A24-4b2e-85CA-5D4AD5F0D011}");
        public static readonly Guid AccessLog = new Guid("{67913D85-81E2-4c43-B42C-A0D0E56E57AC}");
        public static readonly Guid AlarmLogQuery = new Guid("{A0442E0E-85C8-4572-A149-F532EC991579}");
        public static readonly Guid AlarmLog = new Guid("{6ED0A00C-0275-48bb-AA3A-98E172FA6901}");
        public static readonly Guid AlarmQueue = new Guid("{31C2D52B-A525-424e-832C-D4727CB2993A}");
        public static readonly Guid AlarmType = new Guid("{5A68613E-5ABF-41bf-B885-151B5205C618}");
        /// <summary>
        /// Lowercase literals such as this one parse to the same Guid as their uppercase spelling.
        /// </summary>
        public static readonly Guid AoRLogQuery = new Guid("{56d676ee-9343-4ca4-8dbd-0a466d823b3b}");
        public static readonly Guid AoRLog = new Guid("{4c75cbcb-62da-408f-ac9a-121ac747e465}");
        public static readonly Guid CardLayout = new Guid("{D69463EA-BA57-4fa6-897C-A8AAA45DE0AB}");
        public static readonly Guid CardProfile = new Guid("{9689A72F-6796-440e-9CF7-543954995AE3}");
        public static readonly Guid CardReader = new Guid("{AA058748-5DFE-43c8-88B5-E63014B0785B}");
        public static readonly Guid ClientRole = new Guid("{0F233DA0-497E-41b7-906E-A3323F34ACC5}");
        public static readonly Guid Communication = new Guid("{E920B2AC-8597-4fac-831E-94EDA2D2EBA5}");
        public static readonly Guid TransmissionLog = new Guid("{11E2AD9C-DA82-414b-9078-3252CC7F7B92}");
        /// <summary>
        /// Differs from TransmissionLog only in the third character (C versus E), so the log and
        /// its query remain separate identifiers.
        /// </summary>
        public static readonly Guid TransmissionLogQuery = new Guid("{11C2AD9C-DA82-414b-9078-3252CC7F7B92}");
        public static readonly Guid ConfigSchedule = new Guid("{6906F95A-7B9E-410b-9BEE-7287795CB198}");
        public static readonly Guid DayType = new Guid("{C3780176-DF40-4ccf-8CA5-3B87AC490616}");
        public static readonly Guid DoorEnvironment = new Guid("{DC5CD381-E1C8-4c44-9340-F0CEA6AA19B1}");
        public static readonly Guid Expression = new Guid("{2C162247-A4D0-41df-B89E-EB8078240551}");
        public static readonly Guid Graphics = new Guid("{DF6D44D5-F893-443c-851A-0F7DAF3AFE8D}");
        public static readonly Guid Hardware = new Guid("{D8C0D246-E716-42c8-8CB9-074894817BF8}");
        public static readonly Guid InputOutput = new Guid("{37CA46FA-D2A1-46ec-9D40-5B1EDFADD34A}");
        public static readonly Guid MethodLogQuery = new Guid("{252F52B4-B427-47ec-9247-1A0C3AA2E083}");
        public static readonly Guid MethodLog = new Guid("{45DB895F-C207-4056-9884-02D3E9A20687}");
        public static readonly Guid Node = new Guid("{E10E4E27-6ECD-4f70-9D0F-2CEDC0537F8B}");
        public static readonly Guid OperatorGroup = new Guid("{A5BDB003-EFE6-4c55-A9B7-B16C4CF5C284}");
        public static readonly Guid OperatorLogQuery = new Guid("{8D35714E-90AA-4a85-B123-0D34E42C33BA}");
        public static readonly Guid OperatorLog = new Guid("{7EDDF484-4AB5-4a15-A91C-12CA8C6725B6}");
        public static readonly Guid Operator = new Guid("{7BA2249E-7FCF-43a2-89E1-D712FBAEBC34}");
        public static readonly Guid ProgramTimeTable = new Guid("{755BF4E6-60F6-429a-B0DF-FBD600126252}");
        public static readonly Guid Report = new Guid("{6DD4D1E1-AAF2-4d92-A2FE-548EADBA69A9}");
        public static readonly Guid SegmentationProfile = new Guid("{0DD15144-80FC-4a6d-BA30-929CEED0455D}");
        public static readonly Guid Calendar = new Guid("{C48D1467-896A-4706-814D-F448271864C7}");
        public static readonly Guid Template = new Guid("{28B2435A-B9DC-4edd-944E-82368EE03D0A}");
        public static readonly Guid TermLogQuery = new Guid("{64A53DAF-9B61-47ea-8EFB-313BC44504B2}");
        public static readonly Guid TermLog = new Guid("{B1F5A2ED-41A7-48dc-BC54-B2443512E337}");
        public static readonly Guid TimeTable = new Guid("{45A4CF55-00E5-483e-A391-673E7B0A5578}");
        public static readonly Guid User = new Guid("{25CA62B0-F516-48c7-ACAA-FCCFA02547C4}");
        public static readonly Guid UserProfile = new Guid("{0E2B4A0A-C650-4E2F-A18C-C1DEB9E60E85}");
        public static readonly Guid UserDataField = new Guid("{F791024C-FC7B-410f-AB26-349F49E0AADD}");
        public static readonly Guid UserDataTab = new Guid("{727DAB90-AEA6-4997-9F64-7E52C311C52E}");
        public static readonly Guid Video = new Guid("{34889B25-F969-465b-AE6F-BB1042D90091}");
        /// <summary>
        /// Differs from DockPanelID.Zones; the singular view name and the plural panel name carry
        /// separate values.
        /// </summary>
        public static readonly Guid Zone = new Guid("{27FA59F9-8B08-443c-9250-A225437FDF55}");
        public static readonly Guid Alarm = new Guid("{AA774955-BA5B-4cbe-B817-95CEC986C7D7}");
        public static readonly Guid OverviewLogQuery = new Guid("{B03C482A-781C-4de2-9D55-A9C27D68B77B}");
        public static readonly Guid OverviewLog = new Guid("{F9877168-0438-4228-A7C1-2193488A7D61}");
        public static readonly Guid PresenceZone = new Guid("{4B818EEA-0F0B-452b-A841-D270B8162006}");
        public static readonly Guid PresenceZoneLog = new Guid("{A3D45021-451F-415f-A3B7-8859C1068508}");
        public static readonly Guid PresenceZoneLogQuery = new Guid("{9BE1F3B2-1A0D-4eeb-8674-9B351E92A842}");
        public static readonly Guid GraphicTemplate = new Guid("{adebba97-c06e-4916-b21c-a4e09f686d7c}");
        public static readonly Guid MethodCall = new Guid("{898d02ba-27e4-40fc-b463-91f3eeaaf321}");
        public static readonly Guid ClientSessions = new Guid("{880B965A-38AA-4A74-82E3-798C858C4118}");
        public static readonly Guid Card = new Guid("{F17F74C8-3139-4A81-BB94-0F55419B4589}");
        public static readonly Guid MapView = new Guid("{E182C043-AF4D-4381-848F-8C8C72B7F49B}");
        /// <summary>
        /// Same value as DockPanelID.MapNavigation, so these two fields always compare equal.
        /// </summary>
        public static readonly Guid MapNavigation = new Guid("{7E885A2D-457E-4FB2-B3C3-78CE77CC3490}");
        /// <summary>
        /// Written without braces; the parser accepts this form and gives the same value as a
        /// braced literal.
        /// </summary>
        public static readonly Guid AreaOfResponsibility = new Guid("27A035B1-2F90-4A83-ABF9-A26DAA6427C9"); 
        public static readonly Guid AlarmDetails = new Guid("{58BA8FC8-EA9C-4842-9ABF-9812E5CDF767}");
        public static readonly Guid TermSpanLog = new Guid("{4CBB3F21-4D7A-43DA-906C-577D1A335942}");
        public static readonly Guid AreaOfResponsibilitySession = new Guid("{0BB9EAFE-F9CD-4AFE-84DB-62F5C450B097}");
        public static readonly Guid AoRSpanLog = new Guid("{C99F20D5-63A4-48BD-B78A-BA2C94BCC803}");
    }
}
