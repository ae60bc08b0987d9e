/*
 * Declares to the host's schema writer everything this driver exposes: node types with their
 * display details, configurable properties with default values, status sets with their alarm
 * links, and commands. Build is the only entry point and keeps no state of its own; everything it
 * produces goes into the writer it is given. It declares the server node and folder/child node
 * types first, then fixed status definitions. It then calls BuildStatuses and BuildCommands, which
 * use reflection together with strings read through a ResourceManager over Resource to name
 * statuses and build per-node commands. Last come the explicit command registrations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Common.Reserved.States;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.Schema.ManualWriter;
using SSMS.Schema.Commands;
using SSMS.Schema.Nodes;
using SSMS.Schema.Properties;
using SSMS.Schema.Statuses;

namespace SSMS.Schema
{
    /// <summary>
    /// A schema builder for the SSMS driver.
    /// </summary>
    public class SSMSDriverSchemaBuilder : IDriverSchemaBuilder
    {
        #region IDriverSchemaBuilder

        /// <summary>
        ///     Builds the schema required to operate for the driver.
        /// </summary>
        /// <param name="writer">
        ///     A schema writer.
        /// </param>
        public void Build(IDriverSchemaWriter writer)
        {
            #region Nodes
            // Root node of the driver tree, marked IsRoot and named and iconed from Resource. Each
            // Property call registers one member of SsmsServer, optionally followed by the default
            // value offered for it. CompanyFieldPk, MiddleNameFieldPk and EmployeeReferenceFieldPk
            // are registered without a default. In the Statuses block, ComError from
            // GlobalNodeStatuses is linked on its own. BatchLinkAll links the SsmsServerStatuses
            // set, and each Include names one of its statuses together with the GlobalAlarmType it
            // is given. The two Commands links attach ImportSsmsDevices and ImportUserAccess to
            // this node, each with a condition that GlobalNodeStatuses.ComError compares Equal to
            // 1.
            writer.NodeType<SsmsServer>().
                Details
                    .Detail(d => d.Name, Resource.SSMSDriver)
                    .Detail(d => d.IsRoot, true)
                    .Detail(d => d.Icon, Resource.logo).
                Properties.
                     Property(p => p.Url)
                        .Detail(d => d.DefaultValue, "http://localhost/smsXMLWebService/smsXMLWebService.svc")
                     .Property(p => p.Username)
                        .Detail(d => d.DefaultValue, "Installer")
                     .Property(p => p.Passsword)
                        .Detail(d => d.DefaultValue, "install")
                     .Property(p => p.OsInfo)
                        .Detail(d => d.DefaultValue, string.Empty)
                     .Property(p => p.DbInfo)
                        .Detail(d => d.DefaultValue, string.Empty)
                     .Property(p => p.SqlInfo)
                        .Detail(d => d.DefaultValue, string.Empty)
                     .Property(p => p.DeviceLibInfo)
                        .Detail(d => d.DefaultValue, string.Empty)
                     .Property(p => p.StatusSyncWindowSize)
                        .Detail(d => d.DefaultValue, 7)
                     .Property(p => p.CompanyIds)
                        .Detail(d => d.DefaultValue, string.Empty)
                     .Property(p => p.CompanyFieldPk)
                     .Property(p => p.MiddleNameFieldPk)
                     .Property(p => p.EmployeeReferenceFieldPk)
                     .Property(p => p.UseDataConnect)
                        .Detail(d => d.DefaultValue, false)
                     .Property(p => p.ConnectionString)
                        .Detail(d => d.DefaultValue, "Data Source=localhost;Initial Catalog=multiMAX;Integrated Security=True;TrustServerCertificate=True")
                     .Property(p => p.CardNumberFieldID)
                        .Detail(d => d.DefaultValue, 1)
                     .Property(p => p.CustomerCodeFieldID)
                        .Detail(d => d.DefaultValue, 2)
                     .Property(p => p.MultipleCardsEnabled)
                        .Detail(d => d.DefaultValue, false)
                     .Property(p => p.SharedFolderPathExport)
                        .Detail(d => d.DefaultValue, string.Empty)
                     .Property(p => p.SharedFolderPathImport)
                        .Detail(d => d.DefaultValue, string.Empty)
                     .Property(p => p.SharedFolderUsername)
                        .Detail(d => d.DefaultValue, string.Empty)
                     .Property(p => p.SharedFolderPassword)
                        .Detail(d => d.DefaultValue, string.Empty)
                     .Statuses
                        .Link<GlobalNodeStatuses>(s => s.ComError, GlobalAlarmType.ComError)
                        .BatchLinkAll<SsmsServerStatuses>()
                            .Include(p => p.ImportationFailure, GlobalAlarmType.NodeBusy)
                            .Include(p => p.DownloadFailure, GlobalAlarmType.NodeBusy)
                            .Include(p => p.ConfigurationFailure, GlobalAlarmType.Configuration)
                            .Include(p => p.AlarmFailure, GlobalAlarmType.NodeBusy)
                            .Include(p => p.DeviceUnknownError, GlobalAlarmType.NodeBusy)
                            .Include(p => p.GeneralSystemAlarm, GlobalAlarmType.NodeError)
                            .Include(p => p.ClientServerOffline, GlobalAlarmType.ComError)
                     .Commands
                        .Link<ImportSsmsDevices, GlobalNodeStatuses>(s => s.ComError, TermComparator.Equal, 1)
                        .Link<ImportUserAccess, GlobalNodeStatuses>(s => s.ComError, TermComparator.Equal, 1)
                ;
            #endregion // node schema

            #region Folders
            // Each child node type is preceded by a generic SsmsFolder of that type that only
            // carries a plural name and the IsFolder flag, which is how the tree groups nodes of
            // one kind.
            writer.NodeType<SsmsFolder<IntrusionArea>>().Details
                            .Detail(d => d.Name, Resource.IntrusionAreas)
                            .Detail(d => d.IsFolder, true);

            // Intrusion areas are categorised as Zone and, like AccessCode, carry MandatoryUnison
            // in addition to AllowsSelectAll; every status on AreaStatuses is linked here, and
            // those links are refined later by BuildStatuses.
            writer.NodeType<IntrusionArea>().Details
                            .Detail(d => d.Name, Resource.IntrusionArea)
                            .Detail(d => d.Category, NodeTypeCategory.Zone)
                            .Detail(d => d.Flags, NodeTypeFlags.MandatoryUnison | NodeTypeFlags.AllowsSelectAll)
                        .Statuses
                            .BatchLinkAll<AreaStatuses>();

            // Folder grouping Camera nodes.
            writer.NodeType<SsmsFolder<Camera>>().Details
                            .Detail(d => d.Name, Resource.Cameras)
                            .Detail(d => d.IsFolder, true);

            // Camera nodes are categorised as Video, use their own icon, and link every status of
            // CameraStatuses.
            writer.NodeType<Camera>().Details
                            .Detail(d => d.Name, Resource.Camera)
                            .Detail(d => d.Category, NodeTypeCategory.Video)
                            .Detail(d => d.Icon, Resource.ImageCamera)
                            .Detail(d => d.Flags, NodeTypeFlags.AllowsSelectAll)
                        .Statuses
                            .BatchLinkAll<CameraStatuses>();


            // Folder grouping Input nodes.
            writer.NodeType<SsmsFolder<Input>>().Details
                            .Detail(d => d.Name, Resource.Inputs)
                            .Detail(d => d.IsFolder, true);

            // Input nodes are flagged with IsInput rather than a Category, and link every status
            // of InputStatuses.
            writer.NodeType<Input>().Details
                            .Detail(d => d.Name, Resource.Input)
                            .Detail(d => d.IsInput, true)
                            .Detail(d => d.Flags, NodeTypeFlags.AllowsSelectAll)
                        .Statuses
                            .BatchLinkAll<InputStatuses>();


            // Folder grouping Output nodes.
            writer.NodeType<SsmsFolder<Output>>().Details
                            .Detail(d => d.Name, Resource.Outputs)
                            .Detail(d => d.IsFolder, true);

            // Output nodes are flagged IsOutput and carry three properties: ValueOne with a
            // default of 10, ValueTwo defaulting to the localized Resource.Seconds text, and
            // ValueTwoInteger defaulting to 0.
            writer.NodeType<Output>().Details
                            .Detail(d => d.Name, Resource.Output)
                            .Detail(d => d.IsOutput, true)
                            .Detail(d => d.Flags, NodeTypeFlags.AllowsSelectAll)
                        .Properties
                            .Property(p => p.ValueOne)
                                .Detail(d => d.DefaultValue, 10)
                            .Property(p => p.ValueTwo)
                                .Detail(d => d.DefaultValue, Resource.Seconds)
                            .Property(p => p.ValueTwoInteger)
                                .Detail(d => d.DefaultValue, 0)
                        .Statuses
                            .BatchLinkAll<OutputStatuses>();

            // Folder grouping AccessCode nodes.
            writer.NodeType<SsmsFolder<AccessCode>>().Details
                            .Detail(d => d.Name, Resource.AccessCodes)
                            .Detail(d => d.IsFolder, true);

            // Access codes get a category, an icon and flags but no Statuses block. They are also
            // absent from the status and command maps in BuildStatuses and BuildCommands.
            writer.NodeType<AccessCode>().Details
                            .Detail(d => d.Name, Resource.AccessCode)
                            .Detail(d => d.Category, NodeTypeCategory.InputOutput)
                            .Detail(d => d.Icon, Resource.AccessCodeIcon)
                            .Detail(d => d.Flags, NodeTypeFlags.MandatoryUnison | NodeTypeFlags.AllowsSelectAll)
                    ;

            // Folder grouping Reader nodes.
            writer.NodeType<SsmsFolder<Reader>>().Details
                            .Detail(d => d.Name, Resource.Readers)
                            .Detail(d => d.IsFolder, true);

            // Readers are categorised as CardReader and link every status of ReaderStatuses.
            writer.NodeType<Reader>().Details
                            .Detail(d => d.Name, Resource.Reader)
                            .Detail(d => d.Category, NodeTypeCategory.CardReader)
                            .Detail(d => d.Flags, NodeTypeFlags.AllowsSelectAll)
                        .Statuses
                            .BatchLinkAll<ReaderStatuses>();

            // Folder grouping Device nodes.
            writer.NodeType<SsmsFolder<Device>>().Details
                            .Detail(d => d.Name, Resource.Devices)
                            .Detail(d => d.IsFolder, true);

            // Devices have an icon but no Category detail, and link every status of
            // DeviceStatuses.
            writer.NodeType<Device>().Details
                            .Detail(d => d.Name, Resource.Device)
                            .Detail(d => d.Icon, Resource.ImageDevice)
                            .Detail(d => d.Flags, NodeTypeFlags.AllowsSelectAll)
                        .Statuses
                            .BatchLinkAll<DeviceStatuses>();

            #endregion // folder schema

            #region Statuses

            // Names each server status from a Status_ resource and marks all seven as blockable by
            // default. SsmsServerStatuses is not in the map used by BuildStatuses, so these names
            // and flags are set only here.
            writer.Statuses<SsmsServerStatuses>()
                .Status(s => s.ImportationFailure)
                    .Details
                        .Detail(p => p.Name, Resource.Status_ImportationFailure)
                        .Detail(p => p.IsDefaultBlockable, true)
                .Status(s => s.DownloadFailure)
                    .Details
                        .Detail(p => p.Name, Resource.Status_DownloadFailure)
                        .Detail(p => p.IsDefaultBlockable, true)
                .Status(s => s.ConfigurationFailure)
                    .Details
                        .Detail(p => p.Name, Resource.Status_ConfigurationFailure)
                        .Detail(p => p.IsDefaultBlockable, true)
                .Status(s => s.AlarmFailure)
                    .Details
                        .Detail(p => p.Name, Resource.Status_AlarmFailure)
                        .Detail(p => p.IsDefaultBlockable, true)
                .Status(s => s.DeviceUnknownError)
                    .Details
                        .Detail(p => p.Name, Resource.Status_DeviceUnknownError)
                        .Detail(p => p.IsDefaultBlockable, true)
                .Status(s => s.GeneralSystemAlarm)
                    .Details
                        .Detail(p => p.Name, Resource.Status_GeneralSystemAlarm)
                        .Detail(p => p.IsDefaultBlockable, true)
                    .Status(s => s.ClientServerOffline)
                       .Details
                           .Detail(p => p.Name, Resource.Status_ClientServerOffline)
                           .Detail(p => p.IsDefaultBlockable, true)
                ;

            // Gives AccessRequested an explicit EventGlobalType of 102. BuildStatuses runs
            // afterwards and sets EventGlobalType again for any DeviceStatuses property that
            // carries an SsmsReservedEvent attribute.
            writer.Statuses<DeviceStatuses>()
                .Status(s => s.AccessRequested)
                    .Details
                        .Detail(d => d.EventGlobalType, 102);

            // Maps each driver area status onto a GlobalAreaStates member, so the host can treat
            // it as that common state. Several names differ between the two sides, for example
            // FailedToArm maps to ArmFail.
            writer.Statuses<AreaStatuses>()
                    .Status(s => s.Disarmed)
                        .AliasFor<GlobalAreaStates>(s => s.AreaDisarm)
                    .Status(s => s.EarlyToArm)
                        .AliasFor<GlobalAreaStates>(s => s.EarlyArm)
                    .Status(s => s.EarlyToDisarm)
                        .AliasFor<GlobalAreaStates>(s => s.EarlyDisarm)
                    .Status(s => s.FailedToArm)
                        .AliasFor<GlobalAreaStates>(s => s.ArmFail)
                    .Status(s => s.LateToArm)
                        .AliasFor<GlobalAreaStates>(s => s.LateArm)
                    .Status(s => s.LateToDisarm)
                        .AliasFor<GlobalAreaStates>(s => s.LateDisarm)
                    .Status(s => s.RecentArm)
                        .AliasFor<GlobalAreaStates>(s => s.RecentArm)
                    .Status(s => s.OutsideScheduleDisarm)
                        .AliasFor<GlobalAreaStates>(s => s.OutsideScheduleDisarm)
                    .Status(s => s.PartialArm)
                        .AliasFor<GlobalAreaStates>(s => s.PartialArm)
                ;

            // Reader statuses map onto door states, except Tamper, which maps to
            // GlobalDeviceStates.Tamper.
            writer.Statuses<ReaderStatuses>()
                    .Status(s => s.AccessDenied)
                        .AliasFor<GlobalDoorStates>(s => s.AccessDenied)
                    .Status(s => s.LostCard)
                        .AliasFor<GlobalDoorStates>(s => s.AccessDeniedCardLost)
                    .Status(s => s.Tamper)
                        .AliasFor<GlobalDeviceStates>(s => s.Tamper)
                ;

            // An input's Tamper status is aliased to the common Trouble state, not to a tamper
            // state.
            writer.Statuses<InputStatuses>()
                    .Status(s => s.Tamper)
                        .AliasFor<GlobalInputStates>(s => s.Trouble)
                ;

            // Output feedback becoming active is aliased to the common Active output state.
            writer.Statuses<OutputStatuses>()
                    .Status(s => s.FeedbackActive)
                        .AliasFor<GlobalOutputStates>(s => s.Active)
                ;

            // Camera video signal loss is aliased to the common VideoLoss state.
            writer.Statuses<CameraStatuses>()
                    .Status(s => s.VideoSignalLoss)
                        .AliasFor<GlobalCameraStates>(s => s.VideoLoss)
                ;



            // A single ResourceManager over the Resource class is shared by both helper methods,
            // so they can look strings up by computed keys such as Status_Tamper, which the
            // strongly typed Resource properties cannot do.
            var resman = new ResourceManager(typeof(Resource));

            // Must run after the node types above exist, because it links statuses to those node
            // types by Type.
            BuildStatuses(writer, resman);

            #endregion // statuses

            #region Commands
            // Builds the per-node commands read from resources before the named command types
            // below are registered explicitly.
            BuildCommands(writer, resman);

            // Registers the user and card import command with a property-page and a result-page
            // URL. IncludeInactiveCards defaults to false. Progress uses ImportUserAccess's own
            // serialise and deserialise delegates instead of default handling.
            writer.Command<ImportUserAccess>(true)
                    .Details
                        .Detail(d => d.Name, Resource.ImportAccessControl)
                        .Detail(d => d.PPageUrl, "hasPPage")
                        .Detail(d => d.PPageResultUrl, "hasResultPPage")
                    .Properties
                        .Property(p => p.IncludeInactiveCards)
                            .Detail(d => d.DefaultValue, false)
                        .Property(p => p.Progress)
                            .Detail(d => d.Deserialize, ImportUserAccess.DeserialiseProgress)
                            .Detail(d => d.Serialize, ImportUserAccess.SerialiseProgress)
            ;

            // Registers the device import command with the same page URLs, plus a
            // ForceOverwriteNames option that defaults to false.
            writer.Command<ImportSsmsDevices>(true)
                  .Details
                  .Detail(d => d.Name, Resource.ImportSSMSdevices)
                  .Detail(d => d.PPageUrl, "hasPPage")
                  .Detail(d => d.PPageResultUrl, "hasResultPPage")
                  .Properties
                  .Property(p => p.ForceOverwriteNames)
                  .Detail(d => d.DefaultValue, false);


            // CameraCommands, like the other per-kind command classes below, exposes only
            // CommandToExecute and a property page with no result page.
            writer.Command<CameraCommands>(true)
                    .Details
                        .Detail(d => d.Name, Resource.CameraCommands)
                        .Detail(d => d.PPageUrl, "hasPPage")
                    .Properties
                        .Property(p => p.CommandToExecute)
                ;

            // Command entry for inputs, with the same single CommandToExecute property.
            writer.Command<InputCommands>(true)
                    .Details
                        .Detail(d => d.Name, Resource.InputCommands)
                        .Detail(d => d.PPageUrl, "hasPPage")
                    .Properties
                        .Property(p => p.CommandToExecute)
                ;

            // Command entry for intrusion areas, with the same single CommandToExecute property.
            writer.Command<IntrusionAreaCommands>(true)
                    .Details
                        .Detail(d => d.Name, Resource.IntrusionAreaCommands)
                        .Detail(d => d.PPageUrl, "hasPPage")
                    .Properties
                        .Property(p => p.CommandToExecute)
                ;

            // Output commands add ValueOne and ValueTwo parameters. Their defaults here are 0 and
            // the literal text "Seconds", which are set separately from the Output node's own
            // defaults of 10 and Resource.Seconds.
            writer.Command<OutputCommands>(true)
                    .Details
                        .Detail(d => d.Name, Resource.OutputCommands)
                        .Detail(d => d.PPageUrl, "hasPPage")
                    .Properties
                        .Property(p => p.CommandToExecute)
                        .Property(p => p.ValueOne)
                            .Detail(p => p.DefaultValue, 0)
                        .Property(p => p.ValueTwo)
                            .Detail(p => p.DefaultValue, "Seconds")
                ;


            // Command entry for readers, with the same single CommandToExecute property.
            writer.Command<ReaderCommands>(true)
                    .Details
                        .Detail(d => d.Name, Resource.ReaderCommands)
                        .Detail(d => d.PPageUrl, "hasPPage")
                    .Properties
                        .Property(p => p.CommandToExecute)
                ;

            // Grant or deny takes a card number, defaulting to the string "1", and IsGrant,
            // defaulting to true, so an unedited command grants.
            writer.Command<GrantDenyCommand>(true)
                    .Details
                        .Detail(d => d.Name, Resource.GrantDenyCommand)
                        .Detail(d => d.PPageUrl, "hasPPage")
                    .Properties
                        .Property(p => p.CardNumber)
                            .Detail(d => d.DefaultValue, "1")
                        .Property(p => p.IsGrant)
                            .Detail(d => d.DefaultValue, true)
                ;


            #endregion // commands
        }

        /// <summary>
        /// Names every writable status property of six node status classes and links each one to
        /// its node type, reading names and alarm data from resources and attributes instead of
        /// listing them by hand.
        /// </summary>
        private void BuildStatuses(IDriverSchemaWriter writer, ResourceManager resman)
        {
            // Keyed by status class, with the node type it belongs to as the value; Add throws if
            // the same status class is entered twice.
            Dictionary<Type, Type> nodeStatuses = new Dictionary<Type, Type>();

            nodeStatuses.Add(typeof(DeviceStatuses), typeof(Device));
            nodeStatuses.Add(typeof(AreaStatuses), typeof(IntrusionArea));
            nodeStatuses.Add(typeof(ReaderStatuses), typeof(Reader));
            nodeStatuses.Add(typeof(InputStatuses), typeof(Input));
            nodeStatuses.Add(typeof(OutputStatuses), typeof(Output));
            nodeStatuses.Add(typeof(CameraStatuses), typeof(Camera));

            // loop types and light up properties
            foreach (var typestat in nodeStatuses)
            {
                // Only properties with a setter are treated as statuses, so read-only properties
                // on these classes are never registered.
                foreach (PropertyInfo pi in typestat.Key.GetProperties().Where(p => p.CanWrite))
                {
                    // The key is built from the property name. For a property named Tamper it is
                    // Status_Tamper. ResourceManager.GetString returns null when no such key
                    // exists, so the status name is then null.
                    string name = resman.GetString($"Status_{pi.Name}");

                    // Names are set for every status property, including those already aliased
                    // earlier in Build.
                    writer.Programmatic.Status(pi).Details.Name = name;

                    // The optional SsmsReservedEvent attribute supplies the event type. Statuses
                    // without it keep whatever EventGlobalType they already had, such as the 102
                    // set on AccessRequested.
                    SsmsReservedEvent ssmsStatusData = pi.GetCustomAttribute<SsmsReservedEvent>();
                    if (ssmsStatusData != null)
                    {
                        // EventGlobalType.Value is read without a HasValue check, so an attribute
                        // present with no value set would throw InvalidOperationException here.
                        writer.Programmatic.Status(pi).Details.EventGlobalType = (int)ssmsStatusData.EventGlobalType.Value;
                    }

                    // The alarm category attribute is optional. When it is missing, the
                    // null-conditional leaves the alarm type null, so the status is still linked
                    // to its node but with no alarm.
                    SsmsAlarmCategory ssmsAlarmCategory = pi.GetCustomAttribute<SsmsAlarmCategory>();
                    // Links the status to its node type from the map. The same alarm type is
                    // passed to the link call and also assigned to the link's Alarm detail.
                    writer.Programmatic.NodeStatusLink(typestat.Value, pi, ssmsAlarmCategory?.GlobalAlarmType).Details
                        .Alarm = ssmsAlarmCategory?.GlobalAlarmType;
                }
            }
        }

        /// <summary>
        /// Turns per-node command lists stored as resource strings into concrete command
        /// registrations. Each entry is matched by name to one of a fixed set of command types,
        /// which is then named, given a serialized default, and linked to the node.
        /// </summary>
        private void BuildCommands(IDriverSchemaWriter writer, ResourceManager resman)
        {
            // Only types in this array can be matched, and matching compares only the simple class
            // name with LinkedUnisonCommand, so a listed name that is spelled differently is not
            // found.
            Type[] unisonCommandTypes = new Type[]
            {
                // Area
                typeof(ActivateToggleModeCommand),
                typeof(CardCommandModeOffCommand),
                typeof(CardCommandModeOnCommand),
                typeof(CardOnlyCommand),
                typeof(CardPinCommand),
                typeof(CustCodeOnlyCommand),
                typeof(CustCodeOnlyNoStoreCommand),
                typeof(DeactivateToggleModeCommand),
                typeof(DisableFingerprintModeCommand),
                typeof(DisablePushButtonCommand),
                typeof(DisableReaderCommand),
                typeof(DoorPropOffCommand),
                typeof(DoorPropOnCommand),
                typeof(EnablePushButtonCommand),
                typeof(EnableReaderCommand),
                typeof(GrantAccessCommand),
                typeof(KeycardInCommand),
                typeof(KeycardModeOffCommand),
                typeof(KeycardModeOnCommand),
                typeof(KeycardOutCommand),
                typeof(LockDoorCommand),
                typeof(OfficeModeOffCommand),
                typeof(PCDoorControlOffCommand),
                typeof(PCDoorControlOnCommand),
                typeof(RandomSearchOffCommand),
                typeof(RandomSearchOnCommand),
                typeof(ReenableStoppedCardsCommand),
                typeof(RemoveIDSBlockCommand),
                typeof(ReturnToScheduleCommand),
                typeof(SingleFingerprintModeCommand),
                typeof(TwoFingerprintsModeCommand),
                typeof(UnlockDoorCommand),
                typeof(UserCodePINCommand),
                typeof(UserCodeDisableCommand),
                typeof(UserCodeOnlyCommand),
                // Input / Camera
                typeof(DisableMonitorPoint_CommandInput),
                typeof(EnableMonitorPoint_CommandInput),
                typeof(ReturnToSchedule_CommandInput),
                // Output
                typeof(OutputOff_CommandOutput),
                typeof(OutputOn_CommandOutput),
                typeof(OutputPulse_CommandOutput),
                typeof(ReturnToSchedule_CommandOutput)
            };

            // For each of these node types a resource named Command_ plus the type name is read,
            // for example Command_Reader; AccessCode and the server node are not included.
            Type[] nodeTypesWithUserCommands = new Type[]
            {
                typeof(IntrusionArea),
                typeof(Camera),
                typeof(Input),
                typeof(Output),
                typeof(Reader),
                typeof(Device)
            };

            // Hookup the commands and the nodes
            foreach (Type nodeType in nodeTypesWithUserCommands)
            {
                // DeserializeCommands turns that resource string into the array of command details
                // for the node type.
                SsmsCommandDetail[] commands =
                    SsmsCommandDetail.DeserializeCommands(resman.GetString($"Command_{nodeType.Name}"));

                // Entries are handled in array order, and an entry whose linked name matches no
                // known type is skipped without error.
                for (int commandIndex = 0; commandIndex < commands.Length; commandIndex++)
                {
                    // Names the current entry so the matching and serialization below can refer to
                    // it.
                    SsmsCommandDetail command = commands[commandIndex];

                    // Command that is linked to the unison command:
                    Type matchedCommandType =
                        unisonCommandTypes.FirstOrDefault(m =>
                            m.Name == command.LinkedUnisonCommand);

                    // Node is linked to "another" command...?
                    if (matchedCommandType != null)
                    {
                        #region Gather Details from Linked Command
                        // This is the command property that needs to be activated to execute the
                        // action
                        PropertyInfo commandToExcute =
                            matchedCommandType.GetProperties().First(p => p.CanWrite);
                        #endregion

                        #region Light up the unison command
                        // The command's display name comes from the resource entry's description,
                        // not from the Resource class. If several entries resolve to the same
                        // command type, each pass sets this name again for that type.
                        writer.Programmatic.Command(matchedCommandType, true).Details.Name =
                            command
                                .CommandDescription;

                        // The first writable property of the matched type receives the whole
                        // entry, serialized, as its default value, so running the command carries
                        // the SSMS command detail with it. Both First calls throw if no writable
                        // property exists or the writer holds no property with that name.
                        writer.Programmatic.Command(matchedCommandType, true)
                            .Properties.First(m => m.Name == commandToExcute.Name)
                            .DefaultValue = SsmsCommandDetail.Serialize(command);
                        #endregion // Unison command lit up

                        #region Link the command to the node
                        // The link is made once for each matched entry, so one command type can be
                        // attached to several node types.
                        writer.Programmatic.NodeCommandLink(nodeType, matchedCommandType);
                        #endregion // Nodes and comnands are linked!
                    }
                }
            }
        }

        #endregion // IDriverSchemaBuilder
    }
}
