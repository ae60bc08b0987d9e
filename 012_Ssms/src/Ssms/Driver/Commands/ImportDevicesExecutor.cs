/*
 * Pulls device configuration from an SSM server and regenerates the device node tree under the
 * target server node. Execute checks the service and the root node's communication status, then
 * saves the values of existing Output nodes keyed by company and id. QueryForHardware fetches each
 * device type's devices, manual commands and alarms into _hardwareInformation. The node generator
 * then stages one folder per node type from that list, and LoadResults records whether the commit
 * had failures. After the commit, the saved Output values are written back, and BuildResult turns
 * the _successful flag into the command result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Command;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Node.Generate;
using QUARIRIA.MessageQueues.Constants;
using QUARIRIA.XMLSchemaLibrary;
using SSMS.Driver.Protocol;
using SSMS.Schema.Commands;
using SSMS.Schema.Nodes;
using SSMS.Schema.Properties;
using SSMS.Schema.Statuses;

namespace SSMS.Driver.Commands
{
    public class ImportDevicesExecutor
    {
        /// <summary>
        /// Holds the DeviceDetails fetched for one enDeviceTypes value, and enumerates them in the
        /// order they were added.
        /// </summary>
        private class Devices : IEnumerable<DeviceDetails>
        {
            public enDeviceTypes DeviceType { get; private set; }

            private List<DeviceDetails> _devices;

            public Devices(enDeviceTypes type)
            {
                DeviceType = type;
                _devices = new List<DeviceDetails>();
            }

            public void AddDevice(DeviceDetails details)
            {
                _devices.Add(details);
            }

            public void RemoveDevice(DeviceDetails details)
            {
                _devices.Remove(details);
            }

            public IEnumerator<DeviceDetails> GetEnumerator()
            {
                return _devices.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return _devices.GetEnumerator();
            }
        }

        /// <summary>
        /// One device as gathered by QueryForHardware: the service header plus its manual commands
        /// and its alarms mapped to statuses.
        /// </summary>
        private class DeviceDetails
        {
            public XML_Device Header { get; set; }
            public SsmsCommandDetail[] ManualCommands { get; set; }
            public SsmsStatusDetail[] Statuses { get; set; }
        }

        private readonly ILogChannel _log;
        private readonly SsmsWebService _service;
        /// <summary>
        /// If true, always forces the device description for device nodes upon a
        /// regeneration.
        /// </summary>
        private readonly bool _forceNames;
        /// <summary>
        /// Gets one Devices group per queried type from QueryForHardware, and StageNodesOfType
        /// reads it, so it must be filled before generation runs.
        /// </summary>
        private readonly List<Devices> _hardwareInformation = new List<Devices>();
        /// <summary>
        /// Set only by LoadResults when the report has no failures, so it stays false if generation
        /// fails or never reports.
        /// </summary>
        private bool _successful;

        /// <summary>
        /// Failure reasons containing this text are not logged as warnings, but any returned data
        /// is still used.
        /// </summary>
        private const string ERROR_FAULTED_STATE = "System.ServiceModel.Channels.ServiceChannel";

        public static ICommandResult Execute(ICommandContext context, ImportSsmsDevices details)
        {
            try
            {
                if (DriverContext.Current.GetQUARIRIAService() == null)
                {
                    return CommandResult.Canceled(Resource.SSM_Connection_NotStarted);
                }

                var driverRoot = DriverContext.Current.NodeSnapshot().Get().Root;
                // A communication error on the driver root cancels the command before any device
                // query is made.
                if (DriverContext.Current.StatusReader().For(driverRoot).Get<GlobalNodeStatuses>(s => s.ComError))
                {
                    return CommandResult.Canceled(Resource.SSM_Connection_ComError);
                }

                var outputs = DriverContext.Current.NodeSnapshot().Get().WithType<Output>().Where(n => !n.IsDeleted).ToList();

                // The key joins company and id, so CompanyId 3 and Id 17 give "3-17"; the tuple
                // keeps ValueOne, ValueTwo (Resource.Seconds when null or empty) and
                // ValueTwoInteger.
                var oldValues = new Dictionary<string, Tuple<int, string, int>>();

                foreach (var output in outputs)
                {
                    oldValues[$"{output.PropertyData.CompanyId}-{output.PropertyData.Id}"] = new Tuple<int, string, int>(
                        output.PropertyData.ValueOne,
                        string.IsNullOrEmpty(output.PropertyData.ValueTwo) ? Resource.Seconds : output.PropertyData.ValueTwo,
                        output.PropertyData.ValueTwoInteger);
                }

                // FirstOrDefault yields null when no SsmsServer has the target's Pk.
                var serverNode = DriverContext.Current.NodeSnapshot().Get().WithType<SsmsServer>().FirstOrDefault(n => n.Pk == context.TargetContext.Pk);
                var executor = new ImportDevicesExecutor(details);

                context.ConfirmProgress(5);
                // Must finish before generation, because StageHardware reads only what this call
                // stored; it moves progress from 5 toward 30.
                executor.QueryForHardware(context, 5, 30);
                context.ConfirmProgress(50);

                // Stage builds the desired tree, GenerateComplete hands the report to LoadResults,
                // and Commit applies the result.
                DriverContext.Current.NodeGenerator().For(serverNode, context)
                    .Stage(executor.StageHardware)
                    .GenerateComplete(executor.LoadResults)
                    .Commit();

                // The snapshot is read again after the commit, so only outputs whose key also
                // existed before get their saved values back, while new outputs keep what
                // generation gave them.
                foreach (var output in DriverContext.Current.NodeSnapshot().Get().WithType<Output>().Where(n => !n.IsDeleted).ToList())
                {
                    var outputKey = $"{output.PropertyData.CompanyId}-{output.PropertyData.Id}";

                    if (oldValues.ContainsKey(outputKey))
                    {
                        // Each matching output is re-read as its own root, and its property data
                        // is cast to Output, overwritten from the tuple and committed one node at
                        // a time.
                        var original = DriverContext.Current.NodeSnapshot().GetFor(output).Root;
                        var propertyData = (Output)original.PropertyData;

                        propertyData.ValueOne = oldValues[outputKey].Item1;
                        propertyData.ValueTwo = oldValues[outputKey].Item2;
                        propertyData.ValueTwoInteger = oldValues[outputKey].Item3;

                        DriverContext.Current.NodeModifier().For(original).SetPropertyData(propertyData).Commit();
                    }
                }

                // Reflects only the generation report; the restore loop above has already run
                // whatever the outcome.
                return executor.BuildResult();
            }
            catch (Exception e)
            {
                // Any exception, including the constructor's throw when the service is undefined,
                // ends as a canceled result prefixed with "Failed: ".
                return CommandResult.Canceled("Failed: " + e.Message);
            }
        }

        /// <summary>
        /// Fetches the service again and throws if it is null, so an instance never holds a null
        /// _service.
        /// </summary>
        private ImportDevicesExecutor(ImportSsmsDevices details)
        {
            _log = DriverContext.Current.Log().GetChannel("Generator");
            _service = DriverContext.Current.GetQUARIRIAService();
            _forceNames = details.ForceOverwriteNames;

            if (_service == null)
            {
                _log.Error("Can not generate as service is undefined");
                throw new Exception(Resource.GenerateFailedProxyUndefined);
            }
        }

        private void QueryForHardware(ICommandContext commandContext, int progress, int maxProgress)
        {
            // Every SSMNodeType value is converted to an enDeviceTypes value and queried, except
            // the six floor and reader group types below.
            var types = ((IEnumerable<SSMNodeType>)Enum.GetValues(typeof(SSMNodeType))).ToList();

            var ignoreList = new HashSet<enDeviceTypes>() {
                enDeviceTypes.FLOOR_DEVICE, enDeviceTypes.FLOOR_GROUP,
                enDeviceTypes.FLOOR_GROUP_DEVICE, enDeviceTypes.FLOOR_GROUP_DEVICE64,
                enDeviceTypes.READER_GROUP, enDeviceTypes.READER_GROUP_DEVICE
            };

            // The step is spread over all enum values, skipped ones included; for example, with 10
            // values, (30 - 5) / 10 = 2.5, which decimal Math.Round takes to 2 by rounding half to
            // even.
            var progressNode = types.Count() <= 0 ? 0 : (int)Math.Round((decimal)(maxProgress - progress) / types.Count());

            foreach (var type in types)
            {
                var deviceType = type.ToenDeviceType();

                if (ignoreList.Contains(deviceType))
                {
                    continue;
                }

                var group = new Devices(deviceType);
                var response = _service.GetDevices(deviceType);

                // A false response counts as a failure, but its Data is still read below if it is
                // not null.
                if (!response && !response.FailureReason.Contains(ERROR_FAULTED_STATE))
                {
                    _log.Warning("Failed to locate devices of Type '" + deviceType.ToString() + "' due to: " + response.FailureReason);
                }

                if (response.Data != null)
                {
                    // Node and access code devices are taken for every company, while other types
                    // keep only devices whose CompanyID is in _service.CompanyIds; each kept
                    // device costs two more service calls.
                    foreach (var device in (deviceType == enDeviceTypes.NODE_DEVICE || deviceType == enDeviceTypes.ACCESS_CODE_DEVICE) ? response.Data : response.Data.Where(d => _service.CompanyIds.Contains(d.CompanyID)))
                    {
                        var configDetails = new DeviceDetails
                        {
                            Header = device,
                            ManualCommands = GetCommands(device.DeviceID, deviceType, enCommandType.MANUAL_COMMAND),
                            Statuses = GetStatuses(device.DeviceID, deviceType)
                        };
                        group.AddDevice(configDetails);
                        
                    }
                }

                // The group is added even when it is empty or the query failed.
                _hardwareInformation.Add(group);

                progress += progressNode;
                commandContext.ConfirmProgress(progress);
            }
        }

        private SsmsCommandDetail[] GetCommands(int deviceId, enDeviceTypes deviceType, enCommandType commandType)
        {
            var commands = new List<SsmsCommandDetail>();

            var response = _service.GetCommands(deviceType, deviceId, commandType);

            if (!response && !response.FailureReason.Contains(ERROR_FAULTED_STATE))
            {
                _log.Warning("Failed to locate '{0}' for device {1} ({2}) due to: {3}", commandType, deviceId, deviceType, response.FailureReason);
            }

            if (response.Data == null)
            {
                return commands.ToArray();
            }

            // Responses with null Commands are skipped, and commands with CommandID 0 are dropped.
            var list = response.Data
                .Where(cr => cr.Commands != null)
                .SelectMany(cr => cr.Commands)
                .Where(c => c.CommandID != 0);

            commands.AddRange(
                   list.Select((c) => new SsmsCommandDetail
                   {
                       CommandType = (CommandType)commandType,
                       CommandCode = c.CommandCode,
                       CommandDescription = c.CommandDescription,
                       CommandId = c.CommandID,
                       TailInfoOption = c.TailInfoOption,
                       TailStructureNumber = c.TailStructureNumber
                   }
                    )
                );

            return commands.ToArray();
        }

        private SsmsStatusDetail[] GetStatuses(int deviceId, enDeviceTypes deviceType)
        {
            var statuses = new List<SsmsStatusDetail>();

            var response = _service.GetDeviceAlarms(deviceType, deviceId);

            if (!response && !response.FailureReason.Contains(ERROR_FAULTED_STATE))
            {
                _log.Warning("Failed to locate statuses for device {0} ({1}) due to: {2}", deviceId, deviceType, response.FailureReason);
            }

            if (response.Data == null)
            {
                return statuses.ToArray();
            }

            // Alarms from every response are flattened into one list, and each alarm's AlarmMode
            // is cast to StatusType.
            var list = response.Data
                .Where(sr => sr.Alarms != null)
                .SelectMany(sr => sr.Alarms);

            statuses.AddRange(
                   list.Select((s) => new SsmsStatusDetail
                   {
                       StatusCode = s.AlarmCode,
                       StatusDescription = s.AlarmDescription,
                       StatusId = s.AlarmID,
                       StatusMode = (StatusType)s.AlarmMode
                   }
                    )
                );

            return statuses.ToArray();
        }

        /// <summary>
        /// Stages a folder for each of seven node types from the fetched hardware, then reports 70
        /// percent.
        /// </summary>
        private void StageHardware(IGenerationContext ctx)
        {
            StageNodesOfType<Camera>(ctx.Stage);
            StageNodesOfType<Input>(ctx.Stage);
            StageNodesOfType<IntrusionArea>(ctx.Stage);
            StageNodesOfType<Output>(ctx.Stage);
            StageNodesOfType<Reader>(ctx.Stage);
            StageNodesOfType<AccessCode>(ctx.Stage);
            StageNodesOfType<Device>(ctx.Stage);

            ctx.ConfirmProgress(70);
        }

        private void StageNodesOfType<T>(IStagedNode root)
            where T : SsmsNode, new()
        {
            // The folder is found or created and staged before the group lookup, so it exists even
            // when no devices of its type were fetched.
            var parent = root.FirstChildOrCreate<SsmsFolder<T>>().Stage(new SsmsFolder<T>())
                .Set(p => p.NodeFlags, UnisonNodeInstanceFlags.AllowChildGeneration, false);
            // A throwaway instance supplies the node type, which is mapped to a device type to
            // pick the first matching group.
            var deviceType = new T().NodeType.ToenDeviceType();
            var cameraGroup = _hardwareInformation.FirstOrDefault(d => d.DeviceType == deviceType);

            if (cameraGroup == null)
            {
                return;
            }

            foreach (var cameraDevice in cameraGroup)
            {
                // The config carries the device's id, company, serialized statuses and serialized
                // manual commands.
                var config = DeviceToNodeConfig<T>(cameraDevice);

                // Nodes are matched by Id and CompanyId within their folder. The name is overwritten only
                // when _forceNames is set, so user renames otherwise survive.
                parent.FirstChildOrCreate<T>(n => n.Id == config.Id && n.CompanyId == config.CompanyId).Stage(config)
                    .Set(p => p.Name, cameraDevice.Header.DeviceDescription, _forceNames)
                    .Set(p => p.NodeFlags,
                        UnisonNodeInstanceFlags.ExternallyUpdatePropertyData |
                        UnisonNodeInstanceFlags.AllowModify, false);
            }
        }

        /// <summary>
        /// Builds a fresh node of type T from the device header ids, with statuses and manual
        /// commands serialized through their detail classes.
        /// </summary>
        private static T DeviceToNodeConfig<T>(DeviceDetails detail)
            where T : SsmsNode, new()
        {
            var node = new T
            {
                Id = detail.Header.DeviceID,
                CompanyId = detail.Header.CompanyID,
                Statuses = SsmsStatusDetail.SerializeStatuses(detail.Statuses),
                ManualCommands = SsmsCommandDetail.SerializeCommands(detail.ManualCommands)
            };
            return node;
        }

        /// <summary>
        /// When any failure exists, each one is passed to the error reporter and logged, and
        /// _successful stays false.
        /// </summary>
        private void LoadResults(IGenerateReport report, IGenerationErrorReporter errors)
        {
            if (!report.Failures.Any())
            {
                _successful = true;
                return;
            }
            foreach (var failure in report.Failures)
            {
                errors.ReportError(failure);
                _log.Warning(failure.Message);
            }
            _log.Error("Failed to successfully commit import structure");
        }

        private ICommandResult BuildResult()
        {
            if (!_successful)
            {
                return CommandResult.Canceled(Resource.GenerateFailedSeeLog);
            }
            return CommandResult.Handled(string.Empty);
        }
    }
}
