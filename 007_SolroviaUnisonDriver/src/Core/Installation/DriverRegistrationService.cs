/*
 * Synchronises a driver's schema into the database: its device type, icons, node types, events,
 * commands, their parameters and value labels, node-type links, term template settings and user
 * data fields. RunRegistration compares the entry assembly version with the version stored on the
 * device type and, unless forced, stops when they match. Otherwise it snapshots the live rows
 * owned by the device type and hands this service to a DriverRegistrationProcessor. The public
 * Register and Map methods take matching rows out of that snapshot with FindAndRemove, then reuse
 * or create them and keep them in per-id registries. Rows still in the snapshot afterwards are
 * filtered for deletion, orphaned terms and profile accesses are marked deleted, the new version
 * is stored, and status setup runs for each root node.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Solrovia.Unison.Abstractions.Client;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Status.Engine;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Core.Installation
{
    using Icon = Solrovia.Unison.Model.Entities.Icon;
    using Version = System.Version;
    /// <summary>
    /// Holds one data context across a whole registration pass, so every Register and Map call adds
    /// to or edits the same tracked set of entities, and RunRegistration saves them at fixed
    /// points.
    /// </summary>
    internal class DriverRegistrationService : IDriverRegistrationService
    {
        /// <summary>
        /// Assigned at the start of RunRegistration, so the Register and Map methods depend on that
        /// call having begun.
        /// </summary>
        private IUnisonDataContext _dataContext;
        private readonly IUnisonDataContextFactory _dataContextFactory;
        private readonly DriverSchema _schema;

        /// <summary>
        /// Set by RunRegistration before any other step; the Current queries and every new
        /// top-level entity read its Pk or attach to it.
        /// </summary>
        private DeviceType _deviceType;
        /// <summary>
        /// The default term template; new TermTemplateConfig rows attach to it, and
        /// CurrentTermTemplateConfigs filters by its Pk, so it must be set before
        /// CaptureExistingSchema.
        /// </summary>
        private TermTemplate _deviceTermTemplate;
        private Version _executingVersion;
        private Version _installedVersion;

        /// <summary>
        /// Lookups from schema ids to the entities registered in this pass. A parent must be
        /// registered before anything that refers to it, since the indexer throws
        /// KeyNotFoundException for a missing id. Add throws ArgumentException on a repeated id.
        /// </summary>
        private readonly Dictionary<int, Icon> _iconRegistry;
        private readonly Dictionary<int, NodeType> _nodeTypeRegistry;
        private readonly Dictionary<int, Method> _commandRegistry;
        private readonly Dictionary<int, Event> _statusRegistry;
        /// <summary>
        /// Rows that existed before the pass. Each FindAndRemove takes a reused row out of it, so
        /// whatever remains at cleanup was not registered again.
        /// </summary>
        private readonly EntitySnapshot _existingEntities;

        /// <summary>
        /// The registries and the snapshot are filled during a pass and never cleared, so each
        /// instance serves one registration pass.
        /// </summary>
        public DriverRegistrationService(IUnisonDataContextFactory dataContextFactory, DriverSchema schema)
        {
            _dataContextFactory = dataContextFactory;
            _schema = schema;

            _iconRegistry = new Dictionary<int, Icon>();
            _nodeTypeRegistry = new Dictionary<int, NodeType>();
            _commandRegistry = new Dictionary<int, Method>();
            _statusRegistry = new Dictionary<int, Event>();
            _existingEntities = new EntitySnapshot();
        }

        /// <summary>
        /// The new ExeVersion is written only after the schema update and cleanup have succeeded.
        /// If any earlier step throws, the stored version stays old, so the next run repeats the
        /// install even without forceInstall.
        /// </summary>
        public void RunRegistration(bool forceInstall)
        {
            SupervisorLog.Info("Starting Device Setup", "RunRegistration");
            try
            {
                // Every later step reads and writes through this context; UpdateTerms alone opens
                // its own.
                _dataContext = _dataContextFactory.NewContext();

                _deviceType = RegisterDeviceType();

                _executingVersion = Assembly.GetEntryAssembly().GetName().Version;
                _installedVersion = _deviceType.ExeVersionAsVersion();

                SupervisorLog.Info("Installed Version = " + _installedVersion + ", Executing Version = " + _executingVersion, "RunRegistration");

                // Equal versions skip everything after this point, including cleanup and term
                // updates, unless the caller forces an install.
                if (_installedVersion == _executingVersion && forceInstall == false)
                {
                    SupervisorLog.Info("Finished Device Setup - no need to update", "RunRegistration");
                    return;
                }

                SupervisorLog.Debug("Preparing for install...", "RunRegistration");
                _deviceTermTemplate = RegisterTermTemplate();
                // The snapshot must be taken before the renames and before any Register call, so
                // it holds exactly the rows that existed before this pass.
                CaptureExistingSchema();
                // Appending a fresh Guid gives each existing node type, command, status and user
                // data field a distinct name, so no old row still holds a name a registered entity
                // may take. Reused rows get their real name back in the Register methods;
                // untouched ones keep the suffixed name until they are deleted.
                ClearTopLevelEntityNames();
                _dataContext.SaveChanges();

                SupervisorLog.Debug("Updating schema...", "RunRegistration");
                // The processor receives this service and the schema. Its calls to the public
                // Register and Map methods fill the registries and drain the snapshot before the
                // save below.
                var dispatcher = new DriverRegistrationProcessor(this, _schema);
                dispatcher.Process();
                _dataContext.SaveChanges();

                SupervisorLog.Debug("Deleting non-required existing schema information and objects...", "RunRegistration");
                // Discarded rows are removed first, so the orphan pass reads node-type links after
                // that step.
                CleanupUntouchedEntities();
                CleanupOrphanedObjects();

                // Stored only now, so the version marks a completed install.
                _deviceType.ExeVersion = _executingVersion.ToString();
                _dataContext.SaveChanges();

                SupervisorLog.Info("Updating terms...", "RunRegistration");
                // Runs after the version has been saved; a failure here still propagates through
                // the catch below and is logged.
                UpdateTerms();

                SupervisorLog.Info("Finished Device Setup", "RunRegistration");
            }
            catch (Exception ex)
            {
                SupervisorLog.Error("Failed to install driver schema due to unhandled exception: ", ex, "RunRegistration");
                throw;
            }
        }

        /// <summary>
        /// Finds the device type by the schema id or adds one with ExeVersion "0". Name, path and
        /// class are overwritten either way, so a moved executable or a renamed schema is picked up
        /// on every run, even when the install itself is skipped.
        /// </summary>
        private DeviceType RegisterDeviceType()
        {
            var driverType = _dataContext.DeviceTypes.FirstOrDefault(d => d.DeviceTypeID == _schema.Id);

            if (driverType == null)
            {
                driverType = new DeviceType
                {
                    DeviceTypeID = _schema.Id,
                    ExeVersion = "0"
                };
                _dataContext.DeviceTypes.Add(driverType);
            }

            driverType.Name = _schema.Name;
            driverType.ExePath = Assembly.GetEntryAssembly().Location;
            driverType.TypeClass = (int)DeviceTypeClass.Normal;

            return driverType;
        }

        /// <summary>
        /// Reuses the live default template for this device type, or adds a new default one named
        /// after the device type.
        /// </summary>
        private TermTemplate RegisterTermTemplate()
        {
            var defaultTemplate = _dataContext.TermTemplates.FirstOrDefault(t => t.DeviceType_fk == _deviceType.Pk && t.IsDeleted == false && t.IsDefault);

            if (defaultTemplate == null)
            {
                defaultTemplate = new TermTemplate
                {
                    DeviceType = _deviceType,
                    IsDefault = true,
                    Name = _deviceType.Name
                };
                _dataContext.TermTemplates.Add(defaultTemplate);
            }

            return defaultTemplate;
        }

        /// <summary>
        /// Collects every live row of each kind owned by this device type into one snapshot that
        /// the Register and Map methods draw from.
        /// </summary>
        private void CaptureExistingSchema()
        {
            _existingEntities.AddRange(CurrentNodeTypes());
            _existingEntities.AddRange(CurrentCommands());
            _existingEntities.AddRange(CurrentStatuses());
            _existingEntities.AddRange(CurrentIcons());
            _existingEntities.AddRange(CurrentNodeTypeParamDescs());
            _existingEntities.AddRange(CurrentCommandParamDescs());
            _existingEntities.AddRange(CurrentStatusValueDescs());
            _existingEntities.AddRange(CurrentManualNodeTypes());
            _existingEntities.AddRange(CurrentNodeTypeCommands());
            _existingEntities.AddRange(CurrentNodeTypeStatuses());
            _existingEntities.AddRange(CurrentTermTemplateConfigs());
            _existingEntities.AddRange(CurrentUserDataFields());
        }

        private void ClearTopLevelEntityNames()
        {
            CurrentNodeTypes().ToList().ForEach(nt => nt.Name = nt.Name + Guid.NewGuid());
            CurrentCommands().ToList().ForEach(c => c.Name = c.Name + Guid.NewGuid());
            CurrentStatuses().ToList().ForEach(s => s.Name = s.Name + Guid.NewGuid());
            CurrentUserDataFields().ToList().ForEach(s => s.Name = s.Name + Guid.NewGuid());
        }

        /// <summary>
        /// Each query is filtered against the leftover snapshot, top-level kinds first, then
        /// descriptor and link rows.
        /// </summary>
        private void CleanupUntouchedEntities()
        {
            CurrentNodeTypes()      .WhichAreDiscarded(_existingEntities).DeleteAndSave(_dataContext);
            CurrentCommands()       .WhichAreDiscarded(_existingEntities).DeleteAndSave(_dataContext);
            CurrentStatuses()       .WhichAreDiscarded(_existingEntities).DeleteAndSave(_dataContext);
            CurrentIcons()          .WhichAreDiscarded(_existingEntities).DeleteAndSave(_dataContext);
            CurrentUserDataFields() .WhichAreDiscarded(_existingEntities).DeleteAndSave(_dataContext);

            // Child rows are reached through their parent's device type, so they are matched even
            // after their parent has been handled above.
            CurrentNodeTypeParamDescs().WhichAreDiscarded(_existingEntities).DeleteAndSave(_dataContext);
            CurrentCommandParamDescs() .WhichAreDiscarded(_existingEntities).DeleteAndSave(_dataContext);
            CurrentStatusValueDescs()  .WhichAreDiscarded(_existingEntities).DeleteAndSave(_dataContext);
            CurrentManualNodeTypes()   .WhichAreDiscarded(_existingEntities).DeleteAndSave(_dataContext);
            CurrentNodeTypeCommands()  .WhichAreDiscarded(_existingEntities).DeleteAndSave(_dataContext);
            CurrentNodeTypeStatuses()  .WhichAreDiscarded(_existingEntities).DeleteAndSave(_dataContext);
            CurrentTermTemplateConfigs().WhichAreDiscarded(_existingEntities).DeleteAndSave(_dataContext);
        }

        /// <summary>
        /// Terms whose event is the reserved Undefined status are always kept, whatever node-type
        /// links exist.
        /// </summary>
        private void CleanupOrphanedObjects()
        {
            // Clear down orphaned terms.
            //   These are deleted because their event type is no longer registered with the node type.
            var undefinedEventId = ReservedDriver.DriverSchema.StatusRepository.GetStatusDecoration<GlobalNodeStatuses>(s => s.Undefined).EventId;
            // Resolves the reserved Undefined event to its database row; GlobalStatus logs and
            // rethrows if it is absent.
            var globalUndefinedStatusId = GlobalStatus(undefinedEventId).Pk;

            // Only live terms on nodes whose device belongs to this device type are examined.
            var currentTerms = _dataContext.Terms.Where(t => t.Node.Device.DeviceTypeFk == _deviceType.Pk && t.IsDeleted == false).ToList();
            var currentNodeTypeStatuses = CurrentNodeTypeStatuses().ToList();

            foreach (var term in currentTerms)
            {
                // A term survives only if its node's type is still linked to its event. For
                // example, a term with event 7 on node type 3 is marked deleted unless a live
                // NodeTypeEvent pairs node type 3 with event 7. The links are read once into
                // memory and scanned per term.
                if (term.EventFk != globalUndefinedStatusId && !currentNodeTypeStatuses.Any(ntc => ntc.NodeType_fk == term.Node.NodeTypeFk && ntc.Event_fk == term.EventFk))
                {
                    term.IsDeleted = true;
                }
            }

            _dataContext.SaveChanges();

            //find all command pas for deleted nodetype commands, and remove them now.
            var nodeTypeCommands = from ntm in _dataContext.NodeTypeMethods
                               where ntm.NodeType.DeviceTypeFk == _deviceType.Pk && ntm.IsDeleted
                               select ntm;

            // Only live profile accesses in the node method view take part in the join below.
            var proflieAccessData = from pa in _dataContext.ProfileAccesses
                                    where pa.ViewID == ProfileAccess.NodeMethodViewId && pa.IsDeleted == false
                                    select pa;

            // The join pairs each deleted node-type method with profile accesses whose DetailID
            // equals its Pk plus MethodPermission.MethodOffset. For example, Pk 42 matches
            // DetailID 42 plus that offset. Each matched access is marked deleted.
            nodeTypeCommands.Join(proflieAccessData, n => n.Pk + MethodPermission.MethodOffset, a => a.DetailID,
                (ntm, pa) => pa).ToList().ForEach(pa => pa.IsDeleted = true);

            _dataContext.SaveChanges();
        }

        /// <summary>
        /// Collects the ids of this device type's live root nodes, those with no parent, in a
        /// short-lived context that is disposed before setup runs.
        /// </summary>
        private void UpdateTerms()
        {
            var deviceNodes = new List<int>(0);
            using (var dataSource = _dataContextFactory.NewContext())
            {
                deviceNodes = dataSource.Nodes.Where(n => n.NodeType.DeviceTypeFk == _deviceType.Pk && n.ParentFk == null && n.IsDeleted == false).Select(n => n.Pk).ToList();
            }
            // Each root node gets its own status setup built from the factory, so setups do not
            // share the registration context.
            foreach (var pk in deviceNodes)
            {
                var setup = StatusSetupProvider.InitSetup(_dataContextFactory, pk);
                setup.PerformStatusSetup();
            }
        }

        /// <summary>
        /// Icons must be registered before any node type, event, event value or command that names
        /// them. The bitmap is serialised again on every run, whether the row is new or reused.
        /// </summary>
        public void RegisterIcon(int iconId, Bitmap icon)
        {
            var entity = _existingEntities.FindAndRemove<Icon>(i => i.IconID == iconId);

            if (entity == null)
            {
                entity = new Icon {DeviceType = _deviceType, IconID = iconId};
                _dataContext.Icons.Add(entity);
            }

            entity.IconData = SerializeBitmap(icon);
            _iconRegistry.Add(entity.IconID, entity);
        }

        /// <summary>
        /// Passes serialisation of the image to a shared helper, with null as its second argument.
        /// </summary>
        private static byte[] SerializeBitmap(Bitmap pBitmap)
        {
            return WELNETEC.Support.SerializationTools.SerializeImage(pBitmap, null);
        }

        /// <summary>
        /// Matches an existing node type by NodeTypeId only, then overwrites all of its settings. A
        /// null property page URL or designer group is stored as an empty string.
        /// </summary>
        public void RegisterNodeType(int nodeTypeId, string nodeTypeName, NodeTypeFlags flags, string propertyPageUrl, int iconId, NodeTypeCategory category, string designerGroup)
        {
            var nodeType = _existingEntities.FindAndRemove<NodeType>(n => n.NodeTypeId == nodeTypeId);

            if (nodeType == null)
            {
                nodeType = new NodeType {DeviceType = _deviceType, NodeTypeId = nodeTypeId};
                _dataContext.NodeTypes.Add(nodeType);
            }

            nodeType.Name = nodeTypeName;
            // Throws KeyNotFoundException if iconId was not registered earlier in this pass.
            nodeType.Icon = _iconRegistry[iconId];
            nodeType.Category = (int)category;
            nodeType.TypeFlags = (int)flags;
            nodeType.PPageUrl = propertyPageUrl ?? string.Empty;
            nodeType.DesignerGroup = designerGroup ?? string.Empty;

            _nodeTypeRegistry.Add(nodeType.NodeTypeId, nodeType);
        }

        /// <summary>
        /// The node type must already be registered; the parameter is matched by that node type and
        /// DescID.
        /// </summary>
        public void RegisterNodeParam(int nodeTypeId, int paramId, string paramName, string serialisedDefaultValue, bool isPlaceholder = false, ParamDescType? dataType = null)
        {
            var nt = _nodeTypeRegistry[nodeTypeId];

            var nodeTypeParam = _existingEntities.FindAndRemove<NodeTypeParamDesc>(n => n.NodeType == nt && n.DescID == paramId);

            if (nodeTypeParam == null)
            {
                nodeTypeParam = new NodeTypeParamDesc {NodeType = nt, DescID = paramId};
                _dataContext.NodeTypeParamDescs.Add(nodeTypeParam);
            }

            nodeTypeParam.Name = paramName;
            // An explicit data type always wins; without one, isPlaceholder picks Placeholder, and
            // otherwise String is stored. For example, (null, true) gives Placeholder and
            // (Boolean, true) gives Boolean.
            nodeTypeParam.DataType = (ParamDescType)(dataType.HasValue? (int)dataType.GetValueOrDefault() : (isPlaceholder ? (int)ParamDescType.Placeholder : (int)ParamDescType.String));
            nodeTypeParam.DefaultValue = serialisedDefaultValue;
        }

        /// <summary>
        /// Matches an existing event by EventId only and overwrites its settings. The registry
        /// entry lets event values and node-type mappings refer to it later.
        /// </summary>
        public void RegisterEvent(int eventId, string eventName, EventFlags flags, string designerGroup, int defaultValue, int iconId, int visibiltiyPriority, int eventGlobalType)
        {
            var status = _existingEntities.FindAndRemove<Event>(s => s.EventId == eventId);

            if (status == null)
            {
                status = new Event {DeviceType = _deviceType, EventId = eventId};
                _dataContext.Events.Add(status);
            }

            status.Name = eventName;
            status.Icon = _iconRegistry[iconId];
            status.EventFlags = (int)flags;
            status.DesignerGroup = designerGroup ?? string.Empty;
            status.DefaultValue = defaultValue;
            status.ModePriority = visibiltiyPriority;
            status.EventGlobalType = eventGlobalType;

            _statusRegistry.Add(eventId, status);
        }

        /// <summary>
        /// The event must already be registered; the value label is matched by event and numeric
        /// value, and its name and icon are overwritten.
        /// </summary>
        public void RegisterEventValue(int eventId, int eventValue, string label, int iconId)
        {
            var status = _statusRegistry[eventId];
            var statusValue = _existingEntities.FindAndRemove<EventValueDesc>(vd => vd.Event == status && vd.Value == eventValue);

            if (statusValue == null)
            {
                statusValue = new EventValueDesc {Event = status, Value = eventValue};
                _dataContext.EventValueDescs.Add(statusValue);
            }

            statusValue.Name = label;
            statusValue.Icon = _iconRegistry[iconId];
        }

        /// <summary>
        /// Matches an existing command by MethodID only. QueueId always ends as the argument, null
        /// included, for new and reused rows alike.
        /// </summary>
        public void RegisterCommand(int commandId, string commandName, MethodFlags flags, string designerGroup, string propertyPageUrl, int iconId, int? queueId)
        {
            var command = _existingEntities.FindAndRemove<Method>(c => c.MethodID == commandId);

            if (command == null)
            {
                command = new Method {DeviceType = _deviceType, MethodID = commandId, QueueId = 0};
                _dataContext.Methods.Add(command);
            }

            command.Name = commandName;
            command.Icon = _iconRegistry[iconId];
            command.MethodFlags = (int)flags;
            command.DesignerGroup = designerGroup ?? string.Empty;
            command.PPageURL = propertyPageUrl ?? string.Empty;
            command.QueueId = queueId;

            _commandRegistry.Add(commandId, command);
        }

        /// <summary>
        /// The command must already be registered. Command parameters are always stored with the
        /// String data type, unlike node parameters.
        /// </summary>
        public void RegisterCommandParam(int commandId, int paramId, string paramName, string serialisedDefaultValue)
        {
            var command = _commandRegistry[commandId];

            var commandParam = _existingEntities.FindAndRemove<MethodParamDesc>(cp => cp.Method == command && cp.DescID == paramId);

            if (commandParam == null)
            {
                commandParam = new MethodParamDesc {Method = command, DescID = paramId};
                _dataContext.MethodParamDescs.Add(commandParam);
            }

            commandParam.Name = paramName;
            commandParam.DataType = (int)ParamDescType.String;
            commandParam.DefaultValue = serialisedDefaultValue;
        }

        /// <summary>
        /// IsHidden and Description are written only for a newly created field, or when the
        /// matching ForceUpdateSettings flag is set. All other settings are overwritten every time.
        /// </summary>
        public void RegisterCustomerUserDataField(int userDataFieldId, string fieldName, UserDataFieldType fieldType, bool isUnique, bool isRequired, bool isHidden, string mask, string possibleValues, string defaultValue,
                                                  int? minValue, int? maxValue, ref string designerGroup, string description, ForceUpdateSettings forceUpdateSettings)
        {
            var udf = _existingEntities.FindAndRemove<UserDataField>(f => f.UserDataFieldID == userDataFieldId);
            var existing = udf != null;

            if (udf == null)
            {
                udf = new UserDataField {UserDataFieldID = userDataFieldId, DeviceTypeFk = _deviceType.Pk};
                _dataContext.UserDataFields.Add(udf);
            }

            if (existing == false || forceUpdateSettings.HasFlag(ForceUpdateSettings.IsHidden))
            {
                udf.IsHidden = isHidden;
            }

            if (existing == false || forceUpdateSettings.HasFlag(ForceUpdateSettings.Description))
            {
                udf.Description = description;
            }

            udf.Name = fieldName;
            udf.FieldType = fieldType;
            udf.IsUnique = isUnique;
            udf.IsRequired = isRequired;
            udf.InputMask = mask;
            udf.PossibleValues = possibleValues;
            udf.DefaultValue = defaultValue;
            // The designer group of an existing row with this id and device type is kept; only a
            // field with no such row gets a generated group.
            udf.DesignerGroup = ValidateBeforeCreatingNewDesignerGroup(userDataFieldId, _deviceType.Pk, _dataContext, designerGroup);
            udf.MinValue = minValue;
            udf.MaxValue = maxValue;

            // Handing the resolved group back through the ref parameter lets the caller pass it on
            // as the starting point for the next field.
            designerGroup = udf.DesignerGroup;
        }

        /// <summary>
        /// Designer groups take the form "index;LetterNumber", for example "2;B25". When a group is
        /// supplied, it is the base for the step below; otherwise a base is picked from live fields
        /// of every device type, since no device filter applies. The result advances the number by
        /// 5 and uses the smallest index found.
        /// </summary>
        private string GetNewUserDataDesignerGroup(IUnisonDataContext dataSource, string designerGroup)
        {
            var currentDesignerGroup = designerGroup;
            if (string.IsNullOrEmpty(currentDesignerGroup))
            {
                // Sorting is by the text after ';', descending, so every stored group must contain
                // ';'.
                var designerGroups = dataSource.UserDataFields.Where(f => f.IsDeleted == false).ToList().OrderByDescending(uf => GetTabGroupInfo(uf.DesignerGroup, ';')).Select(uf => uf.DesignerGroup).ToArray();
                // With no non-deleted field yet, the first field opens a fresh first tab at 10 with
                // no index.
                if (designerGroups.Length == 0)
                    return $"{string.Empty};A10";

                // With no designer group supplied, the starting point is the first entry after
                // sorting by the part after ';'. The loop then moves to any group whose first
                // letter is higher. This throws if a group has no letter.
                currentDesignerGroup = designerGroups[0].ToString();
                for (var i = 1; i < designerGroups.Length; i++)
                {
                    var foundTabIndex = designerGroups[i].AsEnumerable().Where(x => char.IsLetter(x)).ToArray()[0];
                    var maxTabIndex = currentDesignerGroup.AsEnumerable().Where(x => char.IsLetter(x)).ToArray()[0];

                    if (foundTabIndex > maxTabIndex)
                        currentDesignerGroup = designerGroups[i];
                }
            }

            // Read again so the index part can be taken from all live fields.
            var userDataFields = dataSource.UserDataFields.Where(f => f.IsDeleted == false).ToList();
            var orderedByDG = userDataFields.OrderByDescending(udf => GetTabGroupInfo(udf.DesignerGroup, ';'));
            var designerGroupWithOutIndex = GetSmallestTabIndex(orderedByDG);

            // The first letter of the base group is the tab letter; a base with no letter throws
            // here.
            var tabLetter = currentDesignerGroup.AsEnumerable().Where(x => char.IsLetter(x)).First();
            // The digits after ';' are parsed as the tab number, so a base without ';' or without
            // digits there throws.
            var tabNum = int.Parse(new string(currentDesignerGroup?.Split(';')[1].AsEnumerable().Where(x => char.IsDigit(x)).ToArray()));

            // Numbers step by 5 until they reach 95, then wrap to 10 on the next letter, with 'Z'
            // followed by 'a'. For example, "B25" becomes "B30", "C95" becomes "D10" and "Z95"
            // becomes "a10".
            if (tabNum >= 95)
            {
                tabNum = 10;
                if (tabLetter == 'Z')
                {
                    tabLetter = 'a';
                }
                else
                {
                    tabLetter++;
                }
            }
            else
            {
                tabNum += 5;
            }

            // For example, with a smallest index of 1 and a base "3;B25", the result is "1;B30".
            // With no index at all it is ";B30".
            var finalDesignerGroup = $"{designerGroupWithOutIndex};{tabLetter}{tabNum}";

            return finalDesignerGroup;
        }

        /// <summary>
        /// The lookup reads every user data field row, deleted ones included, and matches by id and
        /// device type Pk.
        /// </summary>
        private string ValidateBeforeCreatingNewDesignerGroup(int? userDataFieldId, int? deviceTypePk, IUnisonDataContext dataSource, string designerGroup)
        {
            if (dataSource.UserDataFields.ToList().Any(udf => udf.UserDataFieldID == userDataFieldId && udf.DeviceTypeFk == deviceTypePk))
            {
                return dataSource.UserDataFields.ToList().Where(udf => udf.UserDataFieldID == userDataFieldId && udf.DeviceTypeFk == deviceTypePk).First()?.DesignerGroup;
            }
            else
            {
                return GetNewUserDataDesignerGroup(dataSource, designerGroup);
            }
        }

        /// <summary>
        /// Returns the smallest numeric index found before ';', or an empty string when there are
        /// no fields or no field has an index. For example, indexes "", "3" and "1" give "1". A
        /// non-numeric index throws FormatException.
        /// </summary>
        public string GetSmallestTabIndex(IOrderedEnumerable<UserDataField> controls)
        {
            if (controls == null || !controls.Any()) return string.Empty;

            // When every field has an empty index, an empty string is returned rather than taking
            // Min of an empty sequence.
            var emptyDgCount = controls.Count(c => GetTabGroupInfo(c.DesignerGroup, ';', true) == string.Empty);
            if (controls.Count() == emptyDgCount) return string.Empty;
            var result = controls.Where(c => GetTabGroupInfo(c.DesignerGroup, ';', true) != string.Empty).Select(c => Convert.ToInt32(GetTabGroupInfo(c.DesignerGroup, ';', true))).Min();
            return result.ToString();
        }

        /// <summary>
        /// With withIndex false it returns the part after the first delimiter, and with true the
        /// part before it. For example, "2;B25" gives "B25" or "2". With no delimiter, the false
        /// case throws IndexOutOfRangeException.
        /// </summary>
        private string GetTabGroupInfo(string designerGroup, char delimeter, bool withIndex = false)
        {
            if (!withIndex)
            {
                return designerGroup.Split(delimeter)[1];
            }
            return designerGroup.Split(delimeter)[0];
        }

        /// <summary>
        /// Both node types must be registered; the link has no settings, so finding it only keeps
        /// it out of the discard pass.
        /// </summary>
        public void MapNodeTypeToParent(int parentNodeTypeId, int childNodeTypeId)
        {
            var parent = _nodeTypeRegistry[parentNodeTypeId];
            var child = _nodeTypeRegistry[childNodeTypeId];

            var manualMapping = _existingEntities.FindAndRemove<ManualNodeType>(n => n.ParentNodeType == parent && n.ChildNodeType == child);

            if (manualMapping == null)
            {
                manualMapping = new ManualNodeType {ParentNodeType = parent, ChildNodeType = child};
                _dataContext.ManualNodeTypes.Add(manualMapping);
            }
        }

        /// <summary>
        /// The link to the node type is always kept. A TermTemplateConfig is kept or created only
        /// when an alarm or logging is requested, so with neither, any old config for this pair
        /// stays in the snapshot and is deleted.
        /// </summary>
        public void MapEventToNodeType(int nodeTypeId, int eventId, GlobalAlarmType? alarm, bool log)
        {
            var nodeType = _nodeTypeRegistry[nodeTypeId];
            var status = _statusRegistry[eventId];

            RegisterNodeTypeEvent(nodeType, status);

            if (alarm.HasValue || log)
            {
                // The enum value is looked up as the ReservedId of a database alarm type.
                var alarmType = alarm.HasValue ? GlobalAlarmType((int)alarm) : null;
                RegisterNodeTypeEventTemplate(nodeType, status, alarmType, log);
            }
        }

        /// <summary>
        /// Same as MapEventToNodeType, except that the event is taken from the reserved driver's
        /// rows instead of this driver's registry.
        /// </summary>
        public void MapGlobalEventToNodeType(int nodeTypeId, int eventId, GlobalAlarmType? alarm, bool log)
        {
            var nodeType = _nodeTypeRegistry[nodeTypeId];
            var status = GlobalStatus(eventId);

            RegisterNodeTypeEvent(nodeType, status);

            if (alarm.HasValue || log)
            {
                var alarmType = alarm.HasValue ? GlobalAlarmType((int)alarm) : null;
                RegisterNodeTypeEventTemplate(nodeType, status, alarmType, log);
            }
        }

        /// <summary>
        /// Matches an existing link by node type and event, or adds one.
        /// </summary>
        private void RegisterNodeTypeEvent(NodeType nodeType, Event status)
        {
            var nodeTypeEvent = _existingEntities.FindAndRemove<NodeTypeEvent>(s => s.NodeType == nodeType && s.Event == status);

            if (nodeTypeEvent == null)
            {
                nodeTypeEvent = new NodeTypeEvent {NodeType = nodeType, Event = status};
                _dataContext.NodeTypeEvents.Add(nodeTypeEvent);
            }
        }

        private void RegisterNodeTypeEventTemplate(NodeType nodeType, Event status, AlarmType alarmType, bool log)
        {
            // Matching uses only node type and event. The snapshot holds only configs of the
            // current default template, and new ones attach to it.
            var eventConfig = _existingEntities.FindAndRemove<TermTemplateConfig>(t => t.NodeType == nodeType && t.Event == status);

            if (eventConfig == null)
            {
                eventConfig = new TermTemplateConfig {TermTemplate = _deviceTermTemplate, NodeType = nodeType, Event = status};
                _dataContext.TermTemplateConfigs.Add(eventConfig);
            }

            eventConfig.AlarmType = alarmType;
            eventConfig.Log = log;
        }

        /// <summary>
        /// The shared helper clears any stored condition, so mapping without a condition removes
        /// one set by an earlier install.
        /// </summary>
        public void MapCommandToNodeType(int nodeTypeId, int commandId)
        {
            var nodeType = _nodeTypeRegistry[nodeTypeId];
            var command = _commandRegistry[commandId];

            LocateOrCreateNodeTypeMethod(nodeType, command, null);
        }

        /// <summary>
        /// With statusIsGlobal the event is a reserved one; otherwise it must be registered by this
        /// driver. Comparator and constant are applied after the helper resets them.
        /// </summary>
        public void MapCommandToNodeType(int nodeTypeId, int commandId, int statusId, bool statusIsGlobal, TermComparator comparator, int value)
        {
            var nodeType = _nodeTypeRegistry[nodeTypeId];
            var command = _commandRegistry[commandId];
            var status = statusIsGlobal ? GlobalStatus(statusId) : _statusRegistry[statusId];

            var nodeTypeCommand = LocateOrCreateNodeTypeMethod(nodeType, command, status);

            nodeTypeCommand.Comparator = (int)comparator;
            nodeTypeCommand.Constant = value;
        }

        /// <summary>
        /// The command is taken from the reserved driver's rows; GlobalCommand logs and rethrows if
        /// it is missing.
        /// </summary>
        public void MapGlobalCommandToNodeType(int nodeTypeId, int commandId)
        {
            var nodeType = _nodeTypeRegistry[nodeTypeId];
            var command = GlobalCommand(commandId);

            LocateOrCreateNodeTypeMethod(nodeType, command, null);
        }

        public void MapGlobalCommandToNodeType(int nodeTypeId, int commandId, int statusId, bool statusIsGlobal, TermComparator comparator, int value)
        {
            var nodeType = _nodeTypeRegistry[nodeTypeId];
            var command = GlobalCommand(commandId);
            var status = statusIsGlobal ? GlobalStatus(statusId) : _statusRegistry[statusId];

            var nodeTypeCommand = LocateOrCreateNodeTypeMethod(nodeType, command, status);

            nodeTypeCommand.Comparator = (int)comparator;
            nodeTypeCommand.Constant = value;
        }

        /// <summary>
        /// An existing link is matched by node type and method only, not by condition, so one pair
        /// holds a single link whose condition is replaced on each call.
        /// </summary>
        private NodeTypeMethod LocateOrCreateNodeTypeMethod(NodeType nodeType, Method method, Event status)
        {
            var nodeTypeMethod = _existingEntities.FindAndRemove<NodeTypeMethod>(s => s.NodeType == nodeType && s.Method == method);

            if (nodeTypeMethod == null)
            {
                nodeTypeMethod = new NodeTypeMethod {NodeType = nodeType, Method = method};
                _dataContext.NodeTypeMethods.Add(nodeTypeMethod);
            }

            // Event, comparator and constant are reset on every call; the conditional overloads
            // set their own values afterwards.
            nodeTypeMethod.Event = status;
            nodeTypeMethod.Comparator = 0;
            nodeTypeMethod.Constant = 0;

            return nodeTypeMethod;
        }

        /// <summary>
        /// The Current queries return live rows of this device type. They are IQueryable, so each
        /// use runs a fresh query against the context.
        /// </summary>
        private IQueryable<NodeType> CurrentNodeTypes()
        {
            return _dataContext.NodeTypes.Where(nt => nt.DeviceTypeFk == _deviceType.Pk && nt.IsDeleted == false);
        }

        private IQueryable<Method> CurrentCommands()
        {
            return _dataContext.Methods.Where(c => c.DeviceTypeFk == _deviceType.Pk && c.IsDeleted == false);
        }

        private IQueryable<Event> CurrentStatuses()
        {
            return _dataContext.Events.Where(s => s.DeviceTypeFk == _deviceType.Pk && s.IsDeleted == false);
        }

        private IQueryable<Icon> CurrentIcons()
        {
            return _dataContext.Icons.Where(i => i.DeviceType_fk == _deviceType.Pk && i.IsDeleted == false);
        }

        private IQueryable<NodeTypeParamDesc> CurrentNodeTypeParamDescs()
        {
            return _dataContext.NodeTypeParamDescs.Where(ntpd => ntpd.NodeType.DeviceTypeFk == _deviceType.Pk && ntpd.IsDeleted == false);
        }

        private IQueryable<MethodParamDesc> CurrentCommandParamDescs()
        {
            return _dataContext.MethodParamDescs.Where(mpd => mpd.Method.DeviceTypeFk == _deviceType.Pk && mpd.IsDeleted == false);
        }

        private IQueryable<EventValueDesc> CurrentStatusValueDescs()
        {
            return _dataContext.EventValueDescs.Where(evd => evd.Event.DeviceTypeFk == _deviceType.Pk && evd.IsDeleted == false);
        }

        /// <summary>
        /// Manual parent links are attributed to the device type of the child node type.
        /// </summary>
        private IQueryable<ManualNodeType> CurrentManualNodeTypes()
        {
            return _dataContext.ManualNodeTypes.Where(mnt => mnt.ChildNodeType.DeviceTypeFk == _deviceType.Pk && mnt.IsDeleted == false);
        }

        private IQueryable<NodeTypeMethod> CurrentNodeTypeCommands()
        {
            return _dataContext.NodeTypeMethods.Where(ntm => ntm.NodeType.DeviceTypeFk == _deviceType.Pk && ntm.IsDeleted == false);
        }

        private IQueryable<NodeTypeEvent> CurrentNodeTypeStatuses()
        {
            return _dataContext.NodeTypeEvents.Where(nte => nte.NodeType.DeviceTypeFk == _deviceType.Pk && nte.IsDeleted == false);
        }

        /// <summary>
        /// Scoped to the default template instead of the device type, so configs on other templates
        /// are neither captured nor discarded.
        /// </summary>
        private IQueryable<TermTemplateConfig> CurrentTermTemplateConfigs()
        {
            return _dataContext.TermTemplateConfigs.Where(ttc => ttc.TermTemplate_fk == _deviceTermTemplate.Pk && ttc.IsDeleted == false);
        }

        private IQueryable<UserDataField> CurrentUserDataFields()
        {
            return _dataContext.UserDataFields.Where(udf => udf.DeviceTypeFk == _deviceType.Pk && udf.IsDeleted == false);
        }

        /// <summary>
        /// First throws InvalidOperationException when the reserved driver has no such command. The
        /// catch logs the id and rethrows the original exception.
        /// </summary>
        private Method GlobalCommand(int commandId)
        {
            try
            {
                return _dataContext.Methods.First(m => m.DeviceType.DeviceTypeID == ReservedDriver.DriverSchema.Id && m.MethodID == commandId);
            }
            catch
            {
                SupervisorLog.Error("Reserved Command <" + commandId + "> can not be located in the database", "GlobalCommand");
                throw;
            }           
        }

        /// <summary>
        /// Looks up an event among the reserved driver's rows; a missing id is logged and the
        /// exception is rethrown.
        /// </summary>
        private Event GlobalStatus(int statusId)
        {
            try
            {
                return _dataContext.Events.First(s => s.DeviceType.DeviceTypeID == ReservedDriver.DriverSchema.Id && s.EventId == statusId);
            }
            catch 
            {
                SupervisorLog.Error("Reserved Event <" + statusId + "> can not be located in the database", "GlobalStatus");
                throw;
            }           
        }

        /// <summary>
        /// Matches alarm types by ReservedId; a missing id is logged and the exception is rethrown.
        /// </summary>
        private AlarmType GlobalAlarmType(int alarmId)
        {
            try
            {
                return _dataContext.AlarmTypes.First(a => a.ReservedId == alarmId);
            }
            catch 
            {
                SupervisorLog.Error("Global Alarm Type <" + alarmId + "> can not be located in the database", "GlobalAlarmType");
                throw;
            }
        }
    }
}
