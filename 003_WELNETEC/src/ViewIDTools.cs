/*
 * Turns view identifiers, data-access table names and several enum values into display strings
 * taken from the generated Resources class, and parses an operator-log action label back into its
 * enum value. GetViewTitle and GetTypeName each map a view Guid to a label through a chain of
 * equality checks. GetTypesName picks a plural label: it overrides four views and otherwise
 * delegates to GetViewTitle. GetOperatorLogActionByName reverses GetOperatorLogActionName by
 * comparing its input with each label that method produces. No state is kept, so every result
 * depends only on the argument and the resource strings at call time. Unhandled input is treated
 * differently: the view lookups, GetOperatorLogActionByName and two enum helpers throw, while
 * GetNameByObjectTable and GetOperatorLogActionName fall back to the raw table name or enum name.
 */
using System;
using Solrovia.Unison.Abstractions.Client;
using Solrovia.Unison.Abstractions.Enums;
using WELNETEC.Properties;
using WELNETEC.DataAccessLayer;

namespace WELNETEC
{
    /// <summary>
    /// Static helpers only, with no fields, so calls need no setup or ordering and can be made from
    /// anywhere that has the Resources strings available.
    /// </summary>
    public static class ViewIDTools
    {
        /// <summary>
        /// Returns the localized title for a view by comparing gViewID with each ViewID constant in
        /// turn and returning the resource string of the first match. Guid equality compares
        /// values, so any Guid equal to a constant matches. An identifier with no branch reaches
        /// the NotImplementedException at the end. GetTypesName falls back to this method, so a
        /// view added here also gets a plural label there. A view added here usually needs a branch
        /// in GetTypeName as well, or that method will throw for it.
        /// </summary>
        public static string GetViewTitle(Guid gViewID)
        {
            // Each check returns immediately, so later branches are never evaluated once a match
            // is found. The cost grows linearly with the number of views checked before the match.
            if (gViewID == ViewID.AccessGroup)
            {
                return Resources.ViewID_AccessGroup;
            }

            if (gViewID == ViewID.AccessLogQuery)
            {
                return Resources.ViewID_AccessLogQuery;
            }

            if (gViewID == ViewID.AccessLog)
            {
                return Resources.ViewID_AccessLog;
            }

            if (gViewID == ViewID.AlarmLogQuery)
            {
                return Resources.ViewID_AlarmLogQuery;
            }

            if (gViewID == ViewID.AlarmLog)
            {
                return Resources.ViewID_AlarmLog;
            }

            if (gViewID == ViewID.AlarmQueue)
            {
                return Resources.ViewID_AlarmQueue;
            }

            if (gViewID == ViewID.AlarmType)
            {
                return Resources.ViewID_AlarmType;
            }

            if (gViewID == ViewID.AoRLog)
            {
                return Resources.ViewID_AoRLogQueryReport;
            }

            if (gViewID == ViewID.AoRLogQuery)
            {
                return Resources.ViewID_AoRLog;
            }

            if (gViewID == ViewID.AoRSpanLog)
            {
                return Resources.ViewID_AoRSpanLog;
            }

            if (gViewID == ViewID.CardLayout)
            {
                return Resources.ViewID_CardLayout;
            }

            if (gViewID == ViewID.CardProfile)
            {
                return Resources.ViewID_CardProfile;
            }

            if (gViewID == ViewID.CardReader)
            {
                return Resources.ViewID_CardReader;
            }

            if (gViewID == ViewID.ClientRole)
            {
                return Resources.ViewID_ClientRole;
            }

            if (gViewID == ViewID.Communication)
            {
                return Resources.ViewID_Communication;
            }

            if (gViewID == ViewID.TransmissionLog)
            {
                return Resources.ViewID_TransmissionLog;
            }

            if (gViewID == ViewID.TransmissionLogQuery)
            {
                return Resources.ViewID_TransmissionLogQuery;
            }

            if (gViewID == ViewID.ConfigSchedule)
            {
                return Resources.ViewID_ConfigSchedule;
            }

            // DayType's title is read from Type_SpecialDay rather than a ViewID_ resource.
            // GetTypeName and GetTypesName give DayType the separate labels Type_DayType and
            // Type_DayTypes.
            if (gViewID == ViewID.DayType)
            {
                return Resources.Type_SpecialDay;
            }

            if (gViewID == ViewID.DoorEnvironment)
            {
                return Resources.ViewID_DoorEnvironment;
            }

            if (gViewID == ViewID.Expression)
            {
                return Resources.ViewID_Expression;
            }

            if (gViewID == ViewID.Graphics)
            {
                return Resources.ViewID_Graphics;
            }

            if (gViewID == ViewID.Hardware)
            {
                return Resources.ViewID_Hardware;
            }

            if (gViewID == ViewID.InputOutput)
            {
                return Resources.ViewID_InputOutput;
            }

            if (gViewID == ViewID.MethodLogQuery)
            {
                return Resources.ViewID_MethodLogQuery;
            }

            if (gViewID == ViewID.MethodLog)
            {
                return Resources.ViewID_MethodLog;
            }

            if (gViewID == ViewID.Node)
            {
                return Resources.ViewID_Node;
            }

            if (gViewID == ViewID.OperatorGroup)
            {
                return Resources.ViewID_OperatorGroup;
            }

            if (gViewID == ViewID.OperatorLogQuery)
            {
                return Resources.ViewID_OperatorLogQuery;
            }

            if (gViewID == ViewID.OperatorLog)
            {
                return Resources.ViewID_OperatorLog;
            }

            if (gViewID == ViewID.Operator)
            {
                return Resources.ViewID_Operator;
            }

            if (gViewID == ViewID.ProgramTimeTable)
            {
                return Resources.ViewID_ProgramTimeTable;
            }

            if (gViewID == ViewID.Report)
            {
                return Resources.ViewID_Report;
            }

            if (gViewID == ViewID.SegmentationProfile)
            {
                return Resources.ViewID_SegmentationProfile;
            }

            if (gViewID == ViewID.Calendar)
            {
                return Resources.ViewID_Calendar;
            }

            if (gViewID == ViewID.Template)
            {
                return Resources.ViewID_Template;
            }

            if (gViewID == ViewID.TermLogQuery)
            {
                return Resources.ViewID_TermLogQuery;
            }

            if (gViewID == ViewID.TermLog)
            {
                return Resources.ViewID_TermLog;
            }

            if (gViewID == ViewID.TermSpanLog)
            {
                return Resources.ViewID_TermSpanLog;
            }

            if (gViewID == ViewID.TimeTable)
            {
                return Resources.ViewID_TimeTable;
            }

            if (gViewID == ViewID.User)
            {
                return Resources.ViewID_User;
            }

            if (gViewID == ViewID.UserProfile)
            {
                return Resources.ViewID_UserProfile;
            }

            if (gViewID == ViewID.UserDataField)
            {
                return Resources.ViewID_UserDataField;
            }

            if (gViewID == ViewID.Video)
            {
                return Resources.ViewID_Video;
            }

            if (gViewID == ViewID.Zone)
            {
                return Resources.ViewID_Zone;
            }

            if (gViewID == ViewID.Alarm)
            {
                return Resources.ViewID_Alarm;
            }

            if (gViewID == ViewID.OverviewLogQuery)
            {
                return Resources.ViewID_OverviewLogQuery;
            }

            if (gViewID == ViewID.PresenceZone)
            {
                return Resources.ViewID_PresenceZone;
            }

            if (gViewID == ViewID.PresenceZoneLogQuery)
            {
                return Resources.ViewID_PresenceZoneLogQuery;
            }

            if (gViewID == ViewID.PresenceZoneLog)
            {
                return Resources.ViewID_PresenceZoneLog;
            }

            // The resource names in this part of the chain do not always repeat the constant's
            // name exactly (GraphicTemplate maps to ViewID_GraphicTemplates, MethodCall maps to
            // ViewID_MethodCallList), so renaming a resource means checking these pairs by hand.
            if (gViewID == ViewID.GraphicTemplate)
            {
                return Resources.ViewID_GraphicTemplates;
            }

            if (gViewID == ViewID.MethodCall)
            {
                return Resources.ViewID_MethodCallList;
            }

            if (gViewID == ViewID.ClientSessions)
            {
                return Resources.ViewID_ClientSessions;
            }

            if (gViewID == ViewID.Card)
            {
                return Resources.ViewID_Card;
            }

            if (gViewID == ViewID.AreaOfResponsibility)
            {
                return Resources.ViewID_AreaOfResponsibility;
            }

            if (gViewID == ViewID.AlarmDetails)
            {
                return Resources.ViewID_AlarmDetails;
            }

            if (gViewID == ViewID.AreaOfResponsibilitySession)
            {
                return Resources.ViewID_AreaOfResponsibilitySessions;
            }

            if (gViewID == ViewID.OverviewLog)
            {
                return Resources.ViewID_OverviewLog;
            }

            // Reached by any Guid that none of the checks above matched. Guid.ToString() uses the
            // 32-hex-digit 8-4-4-4-12 form, so the message identifies exactly which view has no
            // title.
            throw new NotImplementedException(
                string.Format("Title for ViewID {0} is not implemented", gViewID.ToString()));
        }

        /// <summary>
        /// Returns the singular noun for the objects a view deals with, using the same first-match
        /// chain as GetViewTitle. Several views share one label, so the result cannot be mapped
        /// back to a single view. For example, AoRLogQuery and AoRLog both give Type_AoRLog, and
        /// Hardware and Node both give Type_Node. The set of views differs from GetViewTitle:
        /// ClientSessions and AlarmDetails have titles there but no branch here, so asking for
        /// their type name throws.
        /// </summary>
        public static string GetTypeName(Guid gViewID)
        {
            if (gViewID == ViewID.AccessGroup)
            {
                return Resources.Type_AccessGroup;
            }

            if (gViewID == ViewID.AccessLogQuery)
            {
                return Resources.Type_AccessLogQuery;
            }

            if (gViewID == ViewID.AccessLog)
            {
                return Resources.Type_AccessLog;
            }

            if (gViewID == ViewID.AlarmLogQuery)
            {
                return Resources.Type_AlarmLogQuery;
            }

            if (gViewID == ViewID.AlarmLog)
            {
                return Resources.Type_AlarmLog;
            }

            if (gViewID == ViewID.AlarmQueue)
            {
                return Resources.Type_AlarmQueue;
            }

            if (gViewID == ViewID.AlarmType)
            {
                return Resources.Type_AlarmType;
            }

            // AoRLogQuery is tested before AoRLog here, the reverse of GetViewTitle's order. Both
            // return the same resource, so the order does not change the result.
            if (gViewID == ViewID.AoRLogQuery)
            {
                return Resources.Type_AoRLog;
            }

            if (gViewID == ViewID.AoRLog)
            {
                return Resources.Type_AoRLog;
            }

            if (gViewID == ViewID.AoRSpanLog)
            {
                return Resources.Type_AoRSpanLog;
            }

            if (gViewID == ViewID.CardLayout)
            {
                return Resources.Type_CardLayout;
            }

            if (gViewID == ViewID.CardProfile)
            {
                return Resources.Type_CardProfile;
            }

            if (gViewID == ViewID.CardReader)
            {
                return Resources.Type_CardReader;
            }

            if (gViewID == ViewID.ClientRole)
            {
                return Resources.Type_ClientRole;
            }

            if (gViewID == ViewID.Communication)
            {
                return Resources.Type_Communication;
            }

            if (gViewID == ViewID.TransmissionLog)
            {
                return Resources.Type_TransmissionLog;
            }

            if (gViewID == ViewID.TransmissionLogQuery)
            {
                return Resources.Type_TransmissionLogQuery;
            }

            if (gViewID == ViewID.ConfigSchedule)
            {
                return Resources.Type_ConfigSchedule;
            }

            if (gViewID == ViewID.DayType)
            {
                return Resources.Type_DayType;
            }

            if (gViewID == ViewID.DoorEnvironment)
            {
                return Resources.Type_DoorEnvironment;
            }

            if (gViewID == ViewID.Expression)
            {
                return Resources.Type_Expression;
            }

            if (gViewID == ViewID.Graphics)
            {
                return Resources.Type_Graphics;
            }

            // Hardware reuses the Node type label rather than a Hardware-specific one.
            // GetTypesName likewise gives Hardware the Node view title as its plural.
            if (gViewID == ViewID.Hardware)
            {
                return Resources.Type_Node;
            }

            if (gViewID == ViewID.InputOutput)
            {
                return Resources.Type_InputOutput;
            }

            if (gViewID == ViewID.MethodLogQuery)
            {
                return Resources.Type_MethodLogQuery;
            }

            if (gViewID == ViewID.MethodLog)
            {
                return Resources.Type_MethodLog;
            }

            if (gViewID == ViewID.Node)
            {
                return Resources.Type_Node;
            }

            if (gViewID == ViewID.OperatorGroup)
            {
                return Resources.Type_OperatorGroup;
            }

            if (gViewID == ViewID.OperatorLogQuery)
            {
                return Resources.Type_OperatorLogQuery;
            }

            if (gViewID == ViewID.OperatorLog)
            {
                return Resources.Type_OperatorLog;
            }

            if (gViewID == ViewID.Operator)
            {
                return Resources.Type_Operator;
            }

            if (gViewID == ViewID.ProgramTimeTable)
            {
                return Resources.Type_ProgramTimeTable;
            }

            if (gViewID == ViewID.Report)
            {
                return Resources.Type_Report;
            }

            if (gViewID == ViewID.SegmentationProfile)
            {
                return Resources.Type_SegmentationProfile;
            }

            if (gViewID == ViewID.Calendar)
            {
                return Resources.Type_Calendar;
            }

            if (gViewID == ViewID.Template)
            {
                return Resources.Type_Template;
            }

            if (gViewID == ViewID.TermLogQuery)
            {
                return Resources.Type_TermLogQuery;
            }

            if (gViewID == ViewID.TermLog)
            {
                return Resources.Type_TermLog;
            }

            if (gViewID == ViewID.TermSpanLog)
            {
                return Resources.Type_TermSpanLog;
            }

            if (gViewID == ViewID.TimeTable)
            {
                return Resources.Type_TimeTable;
            }

            if (gViewID == ViewID.User)
            {
                return Resources.Type_User;
            }

            if (gViewID == ViewID.UserProfile)
            {
                return Resources.Type_UserProfile;
            }

            if (gViewID == ViewID.UserDataField)
            {
                return Resources.Type_UserDataField;
            }

            if (gViewID == ViewID.Video)
            {
                return Resources.Type_Video;
            }

            if (gViewID == ViewID.Zone)
            {
                return Resources.Type_Zone;
            }

            if (gViewID == ViewID.Alarm)
            {
                return Resources.Type_Alarm;
            }

            if (gViewID == ViewID.OverviewLogQuery)
            {
                return Resources.Type_OverviewLogQuery;
            }

            if (gViewID == ViewID.PresenceZone)
            {
                return Resources.Type_PresenceZone;
            }

            if (gViewID == ViewID.PresenceZoneLogQuery)
            {
                return Resources.Type_PresenceZoneLogQuery;
            }

            if (gViewID == ViewID.PresenceZoneLog)
            {
                return Resources.Type_PresenceZoneLog;
            }

            if (gViewID == ViewID.GraphicTemplate)
            {
                return Resources.Type_GraphicTemplate;
            }

            if (gViewID == ViewID.MethodCall)
            {
                return Resources.Type_MethodCall;
            }

            if (gViewID == ViewID.Card)
            {
                return Resources.Type_Card;
            }

            if (gViewID == ViewID.AreaOfResponsibility)
            {
                return Resources.Type_AreaOfResponsibility;
            }

            if (gViewID == ViewID.AreaOfResponsibilitySession)
            {
                return Resources.Type_AreaOfResponsibilitySessions;
            }

            if (gViewID == ViewID.OverviewLog)
            {
                return Resources.Type_OverviewLog;
            }

            // Thrown for every view missing from the chain above, including ClientSessions and
            // AlarmDetails. Callers that loop over all views must either catch this or skip those
            // identifiers.
            throw new NotImplementedException(
                string.Format("TypeName for ViewID {0} is not implemented", gViewID.ToString()));
        }

        /// <summary>
        /// Returns the plural label for a view's objects. Four views get dedicated handling. Every
        /// other view uses its title, on the basis that a list view's title already names the
        /// collection. Because of that fallback, a view unknown to GetViewTitle throws with the
        /// "Title for ViewID" message, not a TypeName one.
        /// </summary>
        public static string GetTypesName(Guid gViewID)
        {
            if (gViewID == ViewID.Graphics)
            {
                return Resources.Type_GraphicObjects;
            }

            // Hardware's plural is the Node view title, so the Hardware and Node views show the
            // same collection name.
            if (gViewID == ViewID.Hardware)
            {
                return Resources.ViewID_Node;
            }

            // InputOutput uses its singular type name as the plural too. This call does not
            // recurse, because GetTypeName never calls back into this method.
            if (gViewID == ViewID.InputOutput)
            {
                return GetTypeName(gViewID);
            }

            // DayType needs its own plural because its view title is Type_SpecialDay, which the
            // fallback below would otherwise return.
            if (gViewID == ViewID.DayType)
            {
                return Resources.Type_DayTypes;
            }

            return GetViewTitle(gViewID);
        }

        /// <summary>
        /// Maps a data-access-layer table name to a localized object-type label. It compares
        /// strTableName with typeof(X).Name, the simple class name without a namespace, so the
        /// caller must pass exactly that name. The string == operator is ordinal and
        /// case-sensitive: "card" does not match Card. Unmatched names are returned unchanged, and
        /// that includes null.
        /// </summary>
        public static string GetNameByObjectTable(string strTableName)
        {
            if (strTableName == typeof(Folder).Name)
            {
                return Resources.ObjectType_Folder;
            }

            if (strTableName == typeof(UserData).Name)
            {
                return Resources.ObjectType_UserData;
            }

            if (strTableName == typeof(UserBitmap).Name)
            {
                return Resources.ObjectType_UserBitmap;
            }

            if (strTableName == typeof(AccessGroup).Name)
            {
                return Resources.ObjectType_AccessGroup;
            }

            if (strTableName == typeof(AccessGroupUser).Name)
            {
                return Resources.ObjectType_AccessGroupUser;
            }

            if (strTableName == typeof(AccessGroupMember).Name)
            {
                return Resources.ObjectType_AccessGroupMember;
            }

            if (strTableName == typeof(Card).Name)
            {
                return Resources.ObjectType_Card;
            }

            if (strTableName == typeof(Tag).Name)
            {
                return Resources.ObjectType_Tag;
            }

            if (strTableName == typeof(NodeTag).Name)
            {
                return Resources.ObjectType_NodeTag;
            }

            if (strTableName == typeof(Term).Name)
            {
                return Resources.ObjectType_Term;
            }

            if (strTableName == typeof(TermExpression).Name)
            {
                return Resources.ObjectType_TermExpression;
            }

            if (strTableName == typeof(TermTemplateConfig).Name)
            {
                return Resources.ObjectType_TermTemplateConfig;
            }

            if (strTableName == typeof(AutoAction).Name)
            {
                return Resources.ObjectType_AutoAction;
            }

            if (strTableName == typeof(TimeTableSegment).Name)
            {
                return Resources.ObjectType_TimeTableSegment;
            }

            if (strTableName == typeof(NodeRelation).Name)
            {
                return Resources.ObjectType_NodeRelation;
            }

            if (strTableName == typeof(ProfileAccess).Name)
            {
                return Resources.ObjectType_ProfileAccess;
            }

            if (strTableName == typeof(OperatorGroup).Name)
            {
                return Resources.ObjectType_OperatorGroup;
            }

            // The type is fully qualified here, but typeof(...).Name still yields only the simple
            // name, so the comparison works the same way as for the other entries.
            if (strTableName == typeof(WELNETEC.DataAccessLayer.Operator).Name)
            {
                return Resources.ObjectType_Operator;
            }

            if (strTableName == typeof(Device).Name)
            {
                return Resources.ObjectType_Device;
            }

            if (strTableName == typeof(Subscriber).Name)
            {
                return Resources.ObjectType_Subscriber;
            }

            if (strTableName == typeof(OperatorGroupMember).Name)
            {
                return Resources.ObjectType_OperatorGroupMember;
            }

            if (strTableName == typeof(PresenceZone).Name)
            {
                return Resources.ObjectType_PresenceZone;
            }

            if (strTableName == typeof(SegmentationProfile).Name)
            {
                return Resources.ObjectType_SegmentationProfile;
            }

            if (strTableName == typeof(AreaOfResponsibility).Name)
            {
                return Resources.ObjectType_AreaOfResponsibility;
            }

            if (strTableName == typeof(AreaOfResponsibilityOperator).Name)
            {
                return Resources.ObjectType_AreaOfResponsibilityOperator;
            }

            if (strTableName == typeof(AreaOfResponsibilityFailover).Name)
            {
                return Resources.ObjectType_AreaOfResponsibilityFailover;
            }

            if (strTableName == typeof(AreaOfResponsibilityExpression).Name)
            {
                return Resources.ObjectType_AreaOfResponsibilityExpression;
            }

            if (strTableName == typeof(NodePropertyDefinition).Name)
            {
                return Resources.ObjectType_NodePropertyDefinition;
            }

            if (strTableName == typeof(NodePropertyData).Name)
            {
                return Resources.ObjectType_NodePropertyData;
            }

            // The fallback means a newly added table shows its raw class name instead of failing,
            // so a missing mapping appears only as an untranslated label.
            return strTableName;
        }

        /// <summary>
        /// Returns the localized label for an operator-log action. Dependency entries can be shown
        /// as ordinary updates by passing bUseDependency as false. Values without a case, such as
        /// an integer cast to the enum that matches no member, return pEnum.ToString(), which gives
        /// the decimal number for an undefined value.
        /// </summary>
        public static string GetOperatorLogActionName(LogOperatorAction pEnum, bool bUseDependency = true)
        {
            switch (pEnum)
            {
                case LogOperatorAction.Create:
                    return Resources.OperatorLogAction_Create;

                case LogOperatorAction.Update:
                    return Resources.OperatorLogAction_Update;

                case LogOperatorAction.Delete:
                    return Resources.OperatorLogAction_Delete;

                case LogOperatorAction.Dependency:
                    // With bUseDependency true, Dependency keeps its own label. With false it is
                    // folded into Update. For example, (Dependency, false) returns the same text
                    // as (Update, true).
                    if (bUseDependency)
                    {
                        return Resources.OperatorLogAction_Dependency;
                    }

                    return Resources.OperatorLogAction_Update;

                case LogOperatorAction.Misc:
                    return Resources.OperatorLogAction_Misc;

                case LogOperatorAction.Begin:
                    return Resources.OperatorLogAction_Begin;

                case LogOperatorAction.End:
                    return Resources.OperatorLogAction_End;

                case LogOperatorAction.Login:
                    return Resources.OperatorLogAction_Login;

                case LogOperatorAction.Logout:
                    return Resources.OperatorLogAction_Logout;

                case LogOperatorAction.Unlock:
                    return Resources.OperatorLogAction_Unlock;

                case LogOperatorAction.Lock:
                    return Resources.OperatorLogAction_Lock;

                case LogOperatorAction.PermissionDenied:
                    return Resources.OperatorLogAction_PermissionDenied;

                // Anything not covered above returns the enum's own name, so this method never
                // throws, unlike GetAccessTypeName and GetMethodResponseStatusText.
                default:
                    return pEnum.ToString();
            }
        }

        /// <summary>
        /// Reverses GetOperatorLogActionName by producing each action's label with bUseDependency
        /// true and comparing it with strName using ordinal, case-sensitive equality. The input
        /// must therefore be exactly the current resource text, with no trimming or case folding.
        /// If two actions share a label, the earlier check wins, so Update is returned before
        /// Dependency could be.
        /// </summary>
        public static LogOperatorAction GetOperatorLogActionByName(string strName)
        {
            if (strName == ViewIDTools.GetOperatorLogActionName(LogOperatorAction.Create, true))
            {
                return LogOperatorAction.Create;
            }

            if (strName == ViewIDTools.GetOperatorLogActionName(LogOperatorAction.Update, true))
            {
                return LogOperatorAction.Update;
            }

            // Dependency is checked third, after Update. A Dependency label identical to the
            // Update label would therefore never yield Dependency.
            if (strName == ViewIDTools.GetOperatorLogActionName(LogOperatorAction.Dependency, true))
            {
                return LogOperatorAction.Dependency;
            }

            if (strName == ViewIDTools.GetOperatorLogActionName(LogOperatorAction.Delete, true))
            {
                return LogOperatorAction.Delete;
            }

            if (strName == ViewIDTools.GetOperatorLogActionName(LogOperatorAction.Misc, true))
            {
                return LogOperatorAction.Misc;
            }

            if (strName == ViewIDTools.GetOperatorLogActionName(LogOperatorAction.Begin, true))
            {
                return LogOperatorAction.Begin;
            }

            if (strName == ViewIDTools.GetOperatorLogActionName(LogOperatorAction.End, true))
            {
                return LogOperatorAction.End;
            }

            if (strName == ViewIDTools.GetOperatorLogActionName(LogOperatorAction.Login, true))
            {
                return LogOperatorAction.Login;
            }

            if (strName == ViewIDTools.GetOperatorLogActionName(LogOperatorAction.Logout, true))
            {
                return LogOperatorAction.Logout;
            }

            if (strName == ViewIDTools.GetOperatorLogActionName(LogOperatorAction.Lock, true))
            {
                return LogOperatorAction.Lock;
            }

            if (strName == ViewIDTools.GetOperatorLogActionName(LogOperatorAction.Unlock, true))
            {
                return LogOperatorAction.Unlock;
            }

            if (strName == ViewIDTools.GetOperatorLogActionName(LogOperatorAction.PermissionDenied, true))
            {
                return LogOperatorAction.PermissionDenied;
            }

            // Reached when strName matches no label, including null, an empty string, and the
            // enum-name fallback text that GetOperatorLogActionName returns for uncovered values.
            // Callers receive a plain Exception, not an argument-specific type.
            throw new Exception("Unhandled IntervalType");
        }

        /// <summary>
        /// Returns the localized label for a presence-zone access type. The four named values each
        /// have a case. Any other value, such as an undefined integer cast to the enum, leaves the
        /// switch and reaches the ApplicationException.
        /// </summary>
        public static string GetAccessTypeName(PresenceZoneAccessType pEnum)
        {
            switch (pEnum)
            {
                case PresenceZoneAccessType.Enter:
                    return Resources.PresenceZoneAccessType_Enter;

                case PresenceZoneAccessType.Exit:
                    return Resources.PresenceZoneAccessType_Exit;

                case PresenceZoneAccessType.Forced:
                    return Resources.PresenceZoneAccessType_Forced;

                case PresenceZoneAccessType.Timeout:
                    return Resources.PresenceZoneAccessType_Timeout;
            }

            // The message starts with pEnum.ToString(), so an undefined value appears as its
            // number, for example "7 has no Resource".
            throw new ApplicationException(pEnum.ToString() + " has no Resource");
        }

        /// <summary>
        /// Returns the localized text for a method response status. None returns an empty string,
        /// so a caller can show a blank cell without special-casing it. Any status without a case
        /// throws.
        /// </summary>
        public static string GetMethodResponseStatusText(MethodResponseStatus pEnum)
        {
            switch (pEnum)
            {
                // This is the only case that returns a literal instead of a resource lookup, so
                // its text never changes with the resource culture.
                case MethodResponseStatus.None:
                    return "";

                case MethodResponseStatus.InProgress:
                    return Resources.MethodResponseStatus_InProgress;

                case MethodResponseStatus.HandledWithRecall:
                    return Resources.MethodResponseStatus_HandledWithRecall;

                case MethodResponseStatus.Queued:
                    return Resources.MethodResponseStatus_Queued;

                case MethodResponseStatus.Handled:
                    return Resources.MethodResponseStatus_Handled;

                case MethodResponseStatus.Canceled:
                    return Resources.MethodResponseStatus_Canceled;
            }

            // Any status added to MethodResponseStatus without a case above ends here and throws
            // at display time.
            throw new ApplicationException(pEnum.ToString() + " has no Resource");
        }

        /// <summary>
        /// Builds a comma-separated list of localized names for the access flags set in eFlag.
        /// Names always appear in the fixed order AllowArm, AllowDisarm, CommandControl,
        /// ExtendedTimes, whatever order the bits were combined in. Bits other than these four are
        /// ignored. If none of the four is set, the result is an empty string.
        /// </summary>
        public static string GetUserAccessFlagsName(UserAccessFlags eFlag)
        {
            // The accumulator starts empty, and each step below tests it to decide whether a ", "
            // separator is needed before the next name.
            string strFlags = string.Empty;

            // Masking with the flag and comparing with zero tests whether that bit is present. For
            // example, eFlag = AllowArm | ExtendedTimes passes this check and the ExtendedTimes
            // check, and skips the two in between.
            if ((eFlag & UserAccessFlags.AllowArm) > 0)
            {
                // The first name found becomes the whole string. Later names are appended after ",
                // ". For example, AllowArm | ExtendedTimes gives the AllowArm label, then ", ",
                // then the ExtendedTimes label.
                strFlags = strFlags != string.Empty ? string.Format("{0}, {1}", strFlags, Resources.UserAccessFlags_AllowArm) : Resources.UserAccessFlags_AllowArm;
            }
            if ((eFlag & UserAccessFlags.AllowDisarm) > 0)
            {
                strFlags = strFlags != string.Empty ? string.Format("{0}, {1}", strFlags, Resources.UserAccessFlags_AllowDisarm) : Resources.UserAccessFlags_AllowDisarm;
            }
            if ((eFlag & UserAccessFlags.CommandControl) > 0)
            {
                strFlags = strFlags != string.Empty ? string.Format("{0}, {1}", strFlags, Resources.UserAccessFlags_CommandControl) : Resources.UserAccessFlags_CommandControl;
            }
            if ((eFlag & UserAccessFlags.ExtendedTimes) > 0)
            {
                strFlags = strFlags != string.Empty ? string.Format("{0}, {1}", strFlags, Resources.UserAccessFlags_ExtendedTimes) : Resources.UserAccessFlags_ExtendedTimes;
            }

            // The result is used only for display. No method here parses it back into flags.
            return strFlags;
        }
    }
}
