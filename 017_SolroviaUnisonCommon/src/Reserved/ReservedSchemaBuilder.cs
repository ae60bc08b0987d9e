/*
 * Builds the reserved part of a driver schema by writing a fixed series of registrations into an
 * IDriverSchemaWriter. It registers one access schedule type with two levels, a set of numbered
 * commands, and status definitions for the node, area, camera, device, door, input and output
 * state types. Each chain starts with a writer call that names a type. It then opens a Details
 * section, where lambda selectors pick the keys to set, and, for some commands, a Properties
 * section that numbers or excludes that type's members. In status chains, each Detail call applies
 * to the status named most recently before it. System.Drawing is imported only for the Color
 * values given to the schedule levels.
 */
using System.Drawing;

using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Reserved.Command;
using Solrovia.Unison.Common.Reserved.Node;
using Solrovia.Unison.Common.Reserved.States;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Schema.Properties;

namespace Solrovia.Unison.Common.Reserved
{
    /// <summary>
    /// The class holds no fields, so what Build writes depends only on the writer passed in and on
    /// the Resources string it reads for the schedule name.
    /// </summary>
    public class ReservedSchemaBuilder : IDriverSchemaBuilder
    {
        /// <summary>
        /// Writes schedules first, then commands, then status groups, and returns nothing; every
        /// value goes through the writer. No two commands here share a CommandId: the ids run from
        /// 0 to 22, and 11 and 18 are not assigned in this method. The schedule has two levels: 0
        /// is "Off" with Color.Red and an extra true argument, and 1 is "On" with Color.Green. Its
        /// display name comes from Resources, while ScheduleTypeName is a fixed string.
        /// </summary>
        public void Build(IDriverSchemaWriter writer)
        {
            // Schedules
            writer.Schedule<AccessSchedule>()
                .Details
                .Detail(d => d.Name, Resources.AccessSchedule)
                .Detail(d => d.ScheduleTypeName, "Access Schedule")
                .Detail(d => d.ScheduleTypeId, 3)
                .Levels
                .Level(0, "Off", Color.Red, true)
                .Level(1, "On", Color.Green);

            // Commands
            writer.Command<RestartDriver>(true)
                .Details
                .Detail(p => p.CommandId, 0)
                .Detail(p => p.DesignerGroup, "__00");

            // GetEventStatus is the first command to set Flags to MethodFlags.Silence.
            // RestartDriver, DisarmCustom, Arm, SystemDisarm, SystemArm, ArmArea, DisarmArea,
            // DisarmDefault, DisarmAll and ManageAlarms set no Flags detail in this method.
            writer.Command<GetEventStatus>(true)
                .Details
                .Detail(p => p.CommandId, 1)
                .Detail(p => p.Flags, MethodFlags.Silence)
                .Detail(p => p.DesignerGroup, "__00");

            // AlarmPk is passed to Exclude instead of being given a PropertyId, so this command
            // and NotifyAlarmReset number none of their properties. The two chains match apart
            // from CommandId (2 and 3).
            writer.Command<NotifyAlarmAck>(true)
                .Details
                .Detail(p => p.CommandId, 2)
                .Detail(p => p.Flags, MethodFlags.Silence)
                .Detail(p => p.DesignerGroup, "__00")
                .Properties
                .Exclude(p => p.AlarmPk);

            writer.Command<NotifyAlarmReset>(true)
                .Details
                .Detail(p => p.CommandId, 3)
                .Detail(p => p.Flags, MethodFlags.Silence)
                .Detail(p => p.DesignerGroup, "__00")
                .Properties
                .Exclude(p => p.AlarmPk);

            // PropertyIds are numbered separately for each command. Each list starts at 0 and
            // rises by one in listing order. For example, CardWizard uses 0 to 3, EncodeCard uses
            // 0 to 3 and ManageAlarms uses 0 to 5.
            writer.Command<NodeCreateRequest>(true)
                .Details
                .Detail(p => p.CommandId, 4)
                .Detail(p => p.Flags, MethodFlags.Silence)
                .Detail(p => p.DesignerGroup, "__00")
                .Properties
                .Property(p => p.NodeTypePk).Detail(p => p.PropertyId, 0);

            // ExclusiveGroupId is stored as an int by casting a DisarmCategory member, so changing
            // that enum's underlying values changes the stored group. DisarmCustom, Arm,
            // DisarmDefault and DisarmAll all use DisarmCategory.CustomAction. This command's
            // DesignerGroup "z01" sits beside the "z00" that ManageAlarms uses.
            writer.Command<DisarmCustom>(true)
                .Details
                .Detail(p => p.CommandId, 5)
                .Detail(p => p.DesignerGroup, "z01")
                .Detail(d => d.ExclusiveGroupId, (int) DisarmCategory.CustomAction)
                .Properties
                .Property(p => p.EventPkList).Detail(p => p.PropertyId, 0)
                .Property(p => p.UntilDate).Detail(p => p.PropertyId, 1);

            // Arm has no Properties section, so only its details are registered. It shares the
            // CustomAction group with DisarmCustom.
            writer.Command<Arm>(true)
                .Details
                .Detail(p => p.CommandId, 6)
                .Detail(p => p.DesignerGroup, "__.00")
                .Detail(d => d.ExclusiveGroupId, (int)DisarmCategory.CustomAction);

            // SystemDisarm and SystemArm share DisarmCategory.System. Their Detail calls come in a
            // different order (group, designer group, id) from the earlier chains, because each
            // call names its key through its own selector.
            writer.Command<SystemDisarm>(true)
                .Details
                .Detail(d => d.ExclusiveGroupId, (int) DisarmCategory.System)
                .Detail(p => p.DesignerGroup, "__.03")
                .Detail(p => p.CommandId, 7);

            writer.Command<SystemArm>(true)
                .Details
                .Detail(d => d.ExclusiveGroupId, (int) DisarmCategory.System)
                .Detail(p => p.DesignerGroup, "__.04")
                .Detail(p => p.CommandId, 8);

            // GetBlockStatus has the same detail set as GetEventStatus apart from CommandId 9.
            writer.Command<GetBlockStatus>(true)
                .Details
                .Detail(p => p.CommandId, 9)
                .Detail(p => p.Flags, MethodFlags.Silence)
                .Detail(p => p.DesignerGroup, "__00");

            // CardWizard is the only command here placed in DisarmCategory.CardWizard. Its four
            // properties are numbered 0 to 3 in the order Card, System, Version, Misc.
            writer.Command<CardWizard>(true)
                .Details
                .Detail(d => d.ExclusiveGroupId, (int)DisarmCategory.CardWizard)
                .Detail(p => p.CommandId, 10)
                .Detail(p => p.Flags, MethodFlags.Silence)
                .Detail(p => p.DesignerGroup, "__00")
                .Properties
                .Property(p => p.CardNumber).Detail(d => d.PropertyId, 0)
                .Property(p => p.SystemNumber).Detail(d => d.PropertyId, 1)
                .Property(p => p.VersionNumber).Detail(d => d.PropertyId, 2)
                .Property(p => p.MiscNumber).Detail(d => d.PropertyId, 3);

            // ArmArea and DisarmArea both use DisarmCategory.Transient. They differ in CommandId
            // (12 and 13) and DesignerGroup ("__.07" and "__.08"), and neither declares
            // properties.
            writer.Command<ArmArea>(true)
                .Details
                .Detail(d => d.ExclusiveGroupId, (int)DisarmCategory.Transient)
                .Detail(p => p.CommandId, 12)
                .Detail(p => p.DesignerGroup, "__.07");

            writer.Command<DisarmArea>(true)
                .Details
                .Detail(d => d.ExclusiveGroupId, (int)DisarmCategory.Transient)
                .Detail(p => p.CommandId, 13)
                .Detail(p => p.DesignerGroup, "__.08");

            // Expression
            writer.Command<ActivateExpression>(true)
                .Details
                .Detail(d => d.ExclusiveGroupId, (int) DisarmCategory.ExpressionManagement)
                .Detail(p => p.CommandId, 14)
                .Detail(p => p.Flags, MethodFlags.Silence)
                .Detail(p => p.DesignerGroup, "__09");

            // ExclusiveGroupId is given directly as the int -8 rather than as a cast
            // DisarmCategory member, so renumbering DisarmCategory does not move this command's
            // group. ActivateExpression, by contrast, follows DisarmCategory.ExpressionManagement.
            writer.Command<DeactivateExpression>(true)
                .Details
                .Detail(d => d.ExclusiveGroupId, -8)
                .Detail(p => p.CommandId, 15)
                .Detail(p => p.Flags, MethodFlags.Silence)
                .Detail(p => p.DesignerGroup, "__10");

            // Aggregate Commands
            writer.Command<DisarmDefault>(true)
                .Details
                .Detail(p => p.CommandId, 16)
                .Detail(p => p.DesignerGroup, "__.01")
                .Detail(d => d.ExclusiveGroupId, (int)DisarmCategory.CustomAction)
                .Properties
                .Property(p => p.UntilDate).Detail(p => p.PropertyId, 0);

            // DisarmAll has the same shape as DisarmDefault, and UntilDate is PropertyId 0 in
            // both. In DisarmCustom, UntilDate is 1 because EventPkList takes 0, which shows that
            // ids belong to the position within each command and not to the property name.
            writer.Command<DisarmAll>(true)
                .Details
                .Detail(p => p.CommandId, 17)
                .Detail(p => p.DesignerGroup, "__.02")
                .Detail(d => d.ExclusiveGroupId, (int)DisarmCategory.CustomAction)
                .Properties
                .Property(p => p.UntilDate).Detail(p => p.PropertyId, 0);

            // GetNodeInfoText uses CommandId 19 and DesignerGroup "__10", the same string that
            // DeactivateExpression sets.
            writer.Command<GetNodeInfoText>(true)
                .Details
                .Detail(p => p.CommandId, 19)
                .Detail(p => p.Flags, MethodFlags.Silence)
                .Detail(p => p.DesignerGroup, "__10");

            // EncodeCard's properties are numbered 0 to 3 in the order Card, User, UserDataFields,
            // AutoEject.
            writer.Command<EncodeCard>(true)
                .Details
                .Detail(p => p.CommandId, 20)
                .Detail(p => p.Flags, MethodFlags.Silence)
                .Detail(p => p.DesignerGroup, "__00")
                .Properties
                .Property(p => p.Card).Detail(p => p.PropertyId, 0)
                .Property(p => p.User).Detail(p => p.PropertyId, 1)
                .Property(p => p.UserDataFields).Detail(p => p.PropertyId, 2)
                .Property(p => p.AutoEject).Detail(p => p.PropertyId, 3);

            // EventAlarmChangeRequest has a single numbered property, Dictionary, at PropertyId 0.
            writer.Command<EventAlarmChangeRequest>(true)
                .Details
                .Detail(p => p.CommandId, 21)
                .Detail(p => p.Flags, MethodFlags.Silence)
                .Detail(p => p.DesignerGroup, "__00")
                .Properties
                .Property(p => p.Dictionary).Detail(p => p.PropertyId, 0);

            // ManageAlarms has six properties numbered 0 to 5. EventPkList is 0 here, as it is in
            // DisarmCustom.
            writer.Command<ManageAlarms>(true)
                .Details
                .Detail(p => p.CommandId, 22)
                .Detail(p => p.DesignerGroup, "z00")
                .Properties
                .Property(p => p.EventPkList).Detail(p => p.PropertyId, 0)
                .Property(p => p.Reset).Detail(p => p.PropertyId, 1)
                .Property(p => p.Close).Detail(p => p.PropertyId, 2)
                .Property(p => p.DeAcknowledge).Detail(p => p.PropertyId, 3)
                .Property(p => p.Acknowledge).Detail(p => p.PropertyId, 4)
                .Property(p => p.Forced).Detail(p => p.PropertyId, 5);



            // Node statuses use EventIds 0 to 5, 7, 8 and 20. InternalError, HardwareAreaDisarm
            // and DisarmStatus are given only an EventId, with no Visibility or priority set here.
            // The others use WhenNotDefault with these priorities: Disarm 10, ComError 20,
            // Undefined 30, DisarmedByArea 10000, Disable 10002 and DisarmInHardware 10003.
            writer.Statuses<GlobalNodeStatuses>()
                .Status(s => s.InternalError)
                .Details
                .Detail(p => p.EventId, 0)
                .Status(s => s.ComError)
                .Details
                .Detail(p => p.EventId, 1)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.VisibilityPriority, 20)
                .Status(s => s.Disarm)
                .Details
                .Detail(p => p.EventId, 2)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.VisibilityPriority, 10)
                .Status(s => s.DisarmedByArea)
                .Details
                .Detail(p => p.EventId, 3)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.VisibilityPriority, 10000)
                .Status(s => s.HardwareAreaDisarm)
                .Details
                .Detail(p => p.EventId, 4)
                .Status(s => s.Undefined)
                .Details
                .Detail(p => p.EventId, 5)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.VisibilityPriority, 30)
                .Status(s => s.Disable)
                .Details
                .Detail(p => p.EventId, 7)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.VisibilityPriority, 10002)
                .Status(s => s.DisarmStatus)
                .Details
                .Detail(p => p.EventId, 8)
                .Status(s => s.DisarmInHardware)
                .Details
                .Detail(p => p.EventId, 20)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.VisibilityPriority, 10003);

            // AreaDisarm takes EventId 6, a value that the node statuses above do not use, and has
            // WhenNotDefault visibility at priority 10001. The eight statuses with EventIds 600 to
            // 607 are set to Visibility Never but still carry VisibilityPriority 10001. No EventId
            // in this method is used by two statuses.
            writer.Statuses<GlobalAreaStates>()
                .Status(s => s.AreaDisarm)
                .Details
                .Detail(p => p.EventId, 6)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.VisibilityPriority, 10001)
                .Status(s => s.LateArm)
                .Details
                .Detail(p => p.EventId, 600)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Detail(p => p.VisibilityPriority, 10001)
                .Status(s => s.LateDisarm)
                .Details
                .Detail(p => p.EventId, 601)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Detail(p => p.VisibilityPriority, 10001)
                .Status(s => s.EarlyArm)
                .Details
                .Detail(p => p.EventId, 602)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Detail(p => p.VisibilityPriority, 10001)
                .Status(s => s.EarlyDisarm)
                .Details
                .Detail(p => p.EventId, 603)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Detail(p => p.VisibilityPriority, 10001)
                .Status(s => s.OutsideScheduleDisarm)
                .Details
                .Detail(p => p.EventId, 604)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Detail(p => p.VisibilityPriority, 10001)
                .Status(s => s.PartialArm)
                .Details
                .Detail(p => p.EventId, 605)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Detail(p => p.VisibilityPriority, 10001)
                .Status(s => s.ArmFail)
                .Details
                .Detail(p => p.EventId, 606)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Detail(p => p.VisibilityPriority, 10001)
                .Status(s => s.RecentArm)
                .Details
                .Detail(p => p.EventId, 607)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Detail(p => p.VisibilityPriority, 10001);

            // The camera group has a single status: VideoLoss, with EventId 500, WhenNotDefault
            // visibility and priority 100.
            writer.Statuses<GlobalCameraStates>()
                .Status(s => s.VideoLoss)
                .Details
                .Detail(p => p.EventId, 500)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.VisibilityPriority, 100);

            // The three device statuses use EventIds 400 to 402 and share the same settings:
            // WhenNotDefault visibility, IsDefaultBlockable true and priority 100.
            writer.Statuses<GlobalDeviceStates>()
                .Status(s => s.Tamper)
                .Details
                .Detail(p => p.EventId, 400)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.IsDefaultBlockable, true)
                .Detail(p => p.VisibilityPriority, 100)
                .Status(s => s.PowerFail)
                .Details
                .Detail(p => p.EventId, 401)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.IsDefaultBlockable, true)
                .Detail(p => p.VisibilityPriority, 100)
                .Status(s => s.BatteryFail)
                .Details
                .Detail(p => p.EventId, 402)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.IsDefaultBlockable, true)
                .Detail(p => p.VisibilityPriority, 100);

            // Open (EventId 300) sets no IsDefaultBlockable, while Force and Ajar do. The access
            // results with EventIds 350 to 352 and 360 to 369 are set to Visibility Never and get
            // no priority.
            writer.Statuses<GlobalDoorStates>()
                .Status(s => s.Open)
                .Details
                .Detail(p => p.EventId, 300)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.VisibilityPriority, 100)
                .Status(s => s.Force)
                .Details
                .Detail(p => p.EventId, 301)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.IsDefaultBlockable, true)
                .Detail(p => p.VisibilityPriority, 100)
                .Status(s => s.Ajar)
                .Details
                .Detail(p => p.EventId, 302)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.IsDefaultBlockable, true)
                .Detail(p => p.VisibilityPriority, 100)
                .Status(s => s.AccessGranted)
                .Details
                .Detail(p => p.EventId, 350)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Status(s => s.AccessGrantedUnderDuress)
                .Details
                .Detail(p => p.EventId, 351)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Status(s => s.AccessGrantedAntiPassback)
                .Details
                .Detail(p => p.EventId, 352)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Status(s => s.AccessDenied)
                .Details
                .Detail(p => p.EventId, 360)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Status(s => s.AccessDeniedCardBlocked)
                .Details
                .Detail(p => p.EventId, 361)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Status(s => s.AccessDeniedCardExpired)
                .Details
                .Detail(p => p.EventId, 362)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Status(s => s.AccessDeniedCardLost)
                .Details
                .Detail(p => p.EventId, 363)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Status(s => s.AccessDeniedCardCanceled)
                .Details
                .Detail(p => p.EventId, 364)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Status(s => s.AccessDeniedInvalidSchedule)
                .Details
                .Detail(p => p.EventId, 365)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Status(s => s.AccessDeniedInvalidReader)
                .Details
                .Detail(p => p.EventId, 366)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Status(s => s.AccessDeniedCardNotProgrammed)
                .Details
                .Detail(p => p.EventId, 367)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Status(s => s.AccessNotTaken)
                .Details
                .Detail(p => p.EventId, 368)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never)
                .Status(s => s.AccessDeniedAntiPassback)
                .Details
                .Detail(p => p.EventId, 369)
                .Detail(p => p.Visibility, NodeStatusVisibility.Never);

            // The input statuses use EventIds 100 to 103 and are set alike, differing only in
            // EventId. Active here is a member of GlobalInputStates, so it does not clash with
            // Active in GlobalOutputStates.
            writer.Statuses<GlobalInputStates>()
                .Status(s => s.Active)
                .Details
                .Detail(p => p.EventId, 100)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.IsDefaultBlockable, true)
                .Detail(p => p.VisibilityPriority, 100)
                .Status(s => s.Trouble)
                .Details
                .Detail(p => p.EventId, 101)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.IsDefaultBlockable, true)
                .Detail(p => p.VisibilityPriority, 100)
                .Status(s => s.TroubleOpenCircuit)
                .Details
                .Detail(p => p.EventId, 102)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.IsDefaultBlockable, true)
                .Detail(p => p.VisibilityPriority, 100)
                .Status(s => s.TroubleShortCircuit)
                .Details
                .Detail(p => p.EventId, 103)
                .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                .Detail(p => p.IsDefaultBlockable, true)
                .Detail(p => p.VisibilityPriority, 100);

            // Output Active uses EventId 200 and priority 200, while the device, door, camera and
            // input statuses in this method that set a priority all use 100.
            writer.Statuses<GlobalOutputStates>()
                .Status(s => s.Active)
                    .Details
                    .Detail(p => p.EventId, 200)
                    .Detail(p => p.Visibility, NodeStatusVisibility.WhenNotDefault)
                    .Detail(p => p.IsDefaultBlockable, true)
                    .Detail(p => p.VisibilityPriority, 200);

        }
    }
}
