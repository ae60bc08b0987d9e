/*
 * Holds the identifiers of the client's view types as GUID text, one constant per view, often as a
 * pair of a log view and its query view. The class has no state or methods, only compile-time
 * string constants, and nothing in it checks that the values are unique or well formed.
 */
using System.Diagnostics.CodeAnalysis;

namespace Solrovia.Unison.Abstractions.Client
{
    /// <summary>
    /// Because the members are const, their text is copied into every assembly that uses them at
    /// compile time, so changing a value here requires rebuilding those assemblies.
    /// </summary>
    public static class ViewIDString
    {
        /// <summary>
        /// Most values are written in the braced form that Guid.Parse accepts, with
        /// hyphen-separated hex groups.
        /// </summary>
        public const string AccessGroup = "{BBF636D6-7BFB-4a1c-989B-E6C060D18FFD}";

        /// <summary>
        /// Log views come with a separate query view; the Query constant and the log constant are
        /// distinct identifiers, not derived from one another.
        /// </summary>
        public const string AccessLogQuery = "{356295E9-4A24-4b2e-85CA-5D4AD5F0D011}";
        public const string AccessLog = "{67913D85-81E2-4c43-B42C-A0D0E56E57AC}";

        public const string AlarmLogQuery = "{A0442E0E-85C8-4572-A149-F532EC991579}";
        public const string AlarmLog = "{6ED0A00C-0275-48bb-AA3A-98E172FA6901}";

        public const string AlarmQueue = "{31C2D52B-A525-424e-832C-D4727CB2993A}";
        public const string AlarmType = "{5A68613E-5ABF-41bf-B885-151B5205C618}";

        /// <summary>
        /// This and several later values use lower-case hex digits; Guid.Parse reads either case,
        /// but an ordinal string comparison with an upper-case form of the same GUID would fail.
        /// </summary>
        public const string AoRLogQuery = "{56d676ee-9343-4ca4-8dbd-0a466d823b3b}";
        public const string AoRLog = "{4c75cbcb-62da-408f-ac9a-121ac747e465}";

        public const string CardLayout = "{D69463EA-BA57-4fa6-897C-A8AAA45DE0AB}";
        public const string CardProfile = "{9689A72F-6796-440e-9CF7-543954995AE3}";
        public const string CardReader = "{AA058748-5DFE-43c8-88B5-E63014B0785B}";
        public const string ClientRole = "{0F233DA0-497E-41b7-906E-A3323F34ACC5}";
        public const string Communication = "{E920B2AC-8597-4fac-831E-94EDA2D2EBA5}";
        /// <summary>
        /// TransmissionLog and TransmissionLogQuery differ only in their second hex digit (E versus
        /// C), so they are separate GUIDs and easy to mix up when copied.
        /// </summary>
        public const string TransmissionLog = "{11E2AD9C-DA82-414b-9078-3252CC7F7B92}";
        public const string TransmissionLogQuery = "{11C2AD9C-DA82-414b-9078-3252CC7F7B92}";
        public const string ConfigSchedule = "{6906F95A-7B9E-410b-9BEE-7287795CB198}";
        public const string DayType = "{C3780176-DF40-4ccf-8CA5-3B87AC490616}";
        public const string DoorEnvironment = "{DC5CD381-E1C8-4c44-9340-F0CEA6AA19B1}";
        public const string Expression = "{2C162247-A4D0-41df-B89E-EB8078240551}";
        public const string Graphics = "{DF6D44D5-F893-443c-851A-0F7DAF3AFE8D}";
        public const string Hardware = "{D8C0D246-E716-42c8-8CB9-074894817BF8}";
        public const string InputOutput = "{37CA46FA-D2A1-46ec-9D40-5B1EDFADD34A}";
        public const string MethodLogQuery = "{252F52B4-B427-47ec-9247-1A0C3AA2E083}";
        public const string MethodLog = "{45DB895F-C207-4056-9884-02D3E9A20687}";
        public const string Node = "{E10E4E27-6ECD-4f70-9D0F-2CEDC0537F8B}";
        public const string OperatorGroup = "{A5BDB003-EFE6-4c55-A9B7-B16C4CF5C284}";
        public const string OperatorLogQuery = "{8D35714E-90AA-4a85-B123-0D34E42C33BA}";
        public const string OperatorLog = "{7EDDF484-4AB5-4a15-A91C-12CA8C6725B6}";
        public const string Operator = "{7BA2249E-7FCF-43a2-89E1-D712FBAEBC34}";
        public const string ProgramTimeTable = "{755BF4E6-60F6-429a-B0DF-FBD600126252}";
        public const string Report = "{6DD4D1E1-AAF2-4d92-A2FE-548EADBA69A9}";
        public const string SegmentationProfile = "{0DD15144-80FC-4a6d-BA30-929CEED0455D}";
        public const string Calendar = "{C48D1467-896A-4706-814D-F448271864C7}";
        public const string Template = "{28B2435A-B9DC-4edd-944E-82368EE03D0A}";
        public const string TermLogQuery = "{64A53DAF-9B61-47ea-8EFB-313BC44504B2}";
        public const string TermLog = "{B1F5A2ED-41A7-48dc-BC54-B2443512E337}";
        public const string TimeTable = "{45A4CF55-00E5-483e-A391-673E7B0A5578}";
        public const string User = "{25CA62B0-F516-48c7-ACAA-FCCFA02547C4}";
        /// <summary>
        /// UserProfile writes its third group in upper case (4E2F) while neighbouring entries use
        /// lower case, which matters only to case-sensitive string comparisons.
        /// </summary>
        public const string UserProfile = "{0E2B4A0A-C650-4E2F-A18C-C1DEB9E60E85}";
        public const string UserDataField = "{F791024C-FC7B-410f-AB26-349F49E0AADD}";
        public const string UserDataTab = "{727DAB90-AEA6-4997-9F64-7E52C311C52E}";
        public const string Video = "{34889B25-F969-465b-AE6F-BB1042D90091}";
        public const string Zone = "{27FA59F9-8B08-443c-9250-A225437FDF55}";

        public const string Alarm = "{AA774955-BA5B-4cbe-B817-95CEC986C7D7}";
        public const string OverviewLogQuery = "{B03C482A-781C-4de2-9D55-A9C27D68B77B}";
        public const string OverviewLog = "{F9877168-0438-4228-A7C1-2193488A7D61}";
        public const string PresenceZone = "{4B818EEA-0F0B-452b-A841-D270B8162006}";
        public const string PresenceZoneLog = "{A3D45021-451F-415f-A3B7-8859C1068508}";
        public const string PresenceZoneLogQuery = "{9BE1F3B2-1A0D-4eeb-8674-9B351E92A842}";
        public const string GraphicTemplate = "{adebba97-c06e-4916-b21c-a4e09f686d7c}";
        public const string MethodCall = "{898d02ba-27e4-40fc-b463-91f3eeaaf321}";
        public const string ClientSessions = "{880B965A-38AA-4A74-82E3-798C858C4118}";

        public const string Card = "{F17F74C8-3139-4A81-BB94-0F55419B4589}";
        public const string MapView = "{E182C043-AF4D-4381-848F-8C8C72B7F49B}";
        public const string MapNavigation = "{7E885A2D-457E-4FB2-B3C3-78CE77CC3490}";

        public const string AreaOfResponsibility = "27A035B1-2F90-4A83-ABF9-A26DAA6427C9";
        public const string AlarmDetails = "{58BA8FC8-EA9C-4842-9ABF-9812E5CDF767}";
        public const string TermSpanLog = "{4CBB3F21-4D7A-43DA-906C-577D1A335942}";

        /// <summary>
        /// Like the others, the last two entries are plain strings; since nothing enforces
        /// uniqueness, a new view ID should be compared against the whole list.
        /// </summary>
        public const string AreaOfResponsibilitySession = "{0BB9EAFE-F9CD-4AFE-84DB-62F5C450B097}";
        public const string AoRSpanLog = "{C99F20D5-63A4-48BD-B78A-BA2C94BCC803}";
    }
}
