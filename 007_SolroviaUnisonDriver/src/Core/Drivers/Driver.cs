/*
 * Hosts one driver instance. Launch copies the context info and finds module loaders in
 * Solrovia.Unison.Driver.* assemblies. It then builds an Autofac container from the caller's
 * types, the core and driver modules and those loaders. After the build it adds the driver schema
 * and behaviour, initialises services and starts the three task runners. Shutdown stops restart
 * requests, deactivates the root node, stops the runners and disposes the container. PushChangeSet
 * forwards table versions to the change monitor and needs a finished Launch. DriverContextInfo
 * holds the driver and root-node identity and forwards supervisor details to a wrapped
 * ISupervisorContextInfo.
 */
using Autofac;
using Autofac.Core;
using Autofac.Core.Activators.ProvidedInstance;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Dependency;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.Supervisors;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Driver.Core.TaskManager;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Driver.Lifetime;
using Solrovia.Unison.Model.TableTracker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using Solrovia.Unison.Common.Logger.UnisonLogger;
using Solrovia.Unison.Driver.Node.Generate;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Common.Macros;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Data.Repositories;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Core.Drivers
{
    internal sealed class Driver: MarshalByRefObject
	{
		/// <summary>
		/// Keeps the calling task's proxy reachable. Its Instance supplies the failover flag during
		/// initialisation, and Shutdown disposes it.
		/// </summary>
		private Sponsor<DriverMonitorTask> _callingTaskSponsor;
		private ILifetimeScope _container;
		private DriverContextInfo _driverContextInfo;
		private DriverRestartRequestor _driverRestartRequestor;
		/// <summary>
		/// Stays null until InitialiseCoreServices completes, which tells Launch's error handler
		/// which logger it can use.
		/// </summary>
		private CoreDriverContext _coreDriverContext;

		/// <summary>
		/// Raised through the restart requestor's action, and no longer raised once Shutdown calls
		/// HaltRequesting.
		/// </summary>
		public event EventHandler OnRestartRequested;

		public void Launch(IDriverContextInfo driverContextInfo, DriverMonitorTask driverTask, IRegisteredTypes registeredTypes)
		{
			try
			{
				_callingTaskSponsor = new Sponsor<DriverMonitorTask>(driverTask);
				// Later code reads this local copy of the caller's context info, not the caller's
				// object.
				_driverContextInfo = new DriverContextInfo(driverContextInfo);
				SupervisorLog.RebuildChannel(_driverContextInfo.DriverName);
				SupervisorLog.Info(_driverContextInfo.DebugName + ": Launching...");

				CultureInfoExtensions.Apply(_driverContextInfo.Culture);
				var dynamicModules = LocateDynamicModules();
				// Created before RegisterCoreServices because DriverServicesModule registers this
				// exact instance as IDriverRestartRequestor.
				_driverRestartRequestor = new DriverRestartRequestor(() =>
				{
					OnRestartRequested?.Invoke(this, EventArgs.Empty);
				});
				

				var builder = new ContainerBuilder();
				RegisterCoreServices(builder, registeredTypes);
				RegisterDynamicServices(builder, dynamicModules);

				// Schema and behaviour are built by services resolved from this container, so they
				// are added afterwards through ContainerBuilder.Update rather than in the first
				// builder.
				var container = builder.Build();
				SupervisorLog.Debug(_driverContextInfo.DebugName + ": Building driver schema...");
				RegisterSchema(container);
				SupervisorLog.Debug(_driverContextInfo.DebugName + ": Building driver behaviour...");
				RegisterBehaviour(container);
				// Assigned only after schema and behaviour succeed, so a failure before this point
				// leaves Shutdown's container steps skipped by their null checks.
				_container = container;
				SupervisorLog.Debug(_driverContextInfo.DebugName + ": Initialising services...");
				InitialiseCoreServices();
				InitialiseDynamicServices(dynamicModules);
				// Runners start last, after InitialiseCoreServices has registered the change
				// monitor, scheduler and log cleaner with the manager runner.
				StartTaskManagers();
			}
			catch (DependencyResolutionException e)
			{
				// Autofac resolution failures are logged to the supervisor log and rethrown
				// unchanged.
				SupervisorLog.Error(_driverContextInfo.DebugName + ": Failed to build container.", e);
				throw;
			}
			catch (Exception e)
			{
				// Before the driver context is resolved, only the supervisor log is available.
				// After that, the error goes to the driver's own logger. Both branches rethrow.
				if(_coreDriverContext == null)
					SupervisorLog.Error(_driverContextInfo.DebugName + ": Failed to start driver.", e);
				else 
					_coreDriverContext.Log().GetChannel().Error(_driverContextInfo.DebugName + ": Failed to start driver", e);
				throw;
			}
		}

		public void Shutdown()
		{
			// Each container step uses ?. so Shutdown runs after a partial Launch. The empty catch
			// means Shutdown never throws, and a failing step skips the steps after it, sponsor
			// disposal included.
			try
			{
				//Stop restarts from occurring if we are shutting down.
				_driverRestartRequestor?.HaltRequesting();
				_container?.Resolve<NodeActivatorTask>().DeactivateNode(_driverContextInfo.RootNodePk);
				_container?.Resolve<ManagerTaskRunner>().Stop();
				_container?.Resolve<ChangeHandlerTaskRunner>().Stop();
				_container?.Resolve<UserTaskRunner>().Stop();
				_container?.Dispose();

				_callingTaskSponsor?.Dispose();
			}
			catch
			{
			}
		}

		public void PushChangeSet(TableVersionInfo[] changeSet)
		{
			// Throws NullReferenceException if Launch has not completed, because _container is
			// still null.
			_container.Resolve<TableChangeMonitor>().UpdateDbVersion(changeSet);
		}
		
		/// <summary>
		/// Loads matching driver DLLs from the base directory that are not yet in the domain, then
		/// instantiates every IDriverModuleLoader type it finds.
		/// </summary>
		private List<IDriverModuleLoader> LocateDynamicModules()
		{
			var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
			// Paths of Solrovia.Unison.Driver.* assemblies already loaded. The case-insensitive
			// comparison against them prevents loading the same file twice.
			var loadedPaths = loadedAssemblies.Where(a => !a.IsDynamic && a.FullName.StartsWith("Solrovia.Unison.Driver.")).Select(a => a.Location).ToArray();

			Directory
				.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Solrovia.Unison.Driver.*.dll")
				.Where(
					r =>
						!loadedPaths.Contains(
							r,
							StringComparer
								.InvariantCultureIgnoreCase)) 
				.ToList()
				.ForEach(path => loadedAssemblies.Add(AppDomain.CurrentDomain.Load(AssemblyName.GetAssemblyName(path))));


			// Scans every assembly now in the domain, not just the newly loaded ones.
			// Activator.CreateInstance needs a parameterless constructor on each matching type.
			var dynamicModules = AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => a.GetTypes())
				.Where(t => t.GetInterfaces().Contains(typeof(IDriverModuleLoader)))
				.Select(t => (IDriverModuleLoader) Activator.CreateInstance(t))
				.ToList();

			return dynamicModules;
		}

		/// <summary>
		/// Each caller-supplied type is registered under every interface in its Definitions, with
		/// public properties autowired.
		/// </summary>
		private void RegisterCoreServices(ContainerBuilder cb, IRegisteredTypes registeredTypes)
		{
			foreach (var registeredType in registeredTypes)
			{
				var registration = cb.RegisterType(registeredType.Implementation).PropertiesAutowired();

				foreach (var iface in registeredType.Definitions)
				{
					registration = registration.As(iface);
				}

				// Any other lifespan keeps Autofac's default of a new instance per resolve.
				if (registeredType.Lifespan == DependencyLifespan.SingleInstance)
				{
					registration.SingleInstance();
				}
			}

			// Registered after the caller's types, so for a service registered in both places
			// Autofac's default resolves to these later module registrations.
			cb.RegisterModule(new CoreServicesModule(_driverContextInfo.UnisonConnectionString, _driverContextInfo.RootNodePk.ToString()));
			cb.RegisterModule(new DriverServicesModule(_driverContextInfo, _driverRestartRequestor));
		}

		private void RegisterDynamicServices(ContainerBuilder cb, List<IDriverModuleLoader> modules)
		{
			foreach (var driverModuleLoader in modules)
			{
				cb.RegisterModule(driverModuleLoader);
			}
		}

		private void RegisterSchema(IContainer container)
		{
			var cb= new ContainerBuilder();
			var schemaWriter = container.Resolve<DriverSchemaWriter>();
			var schema = schemaWriter.Build(false);

			// The built schema becomes a singleton DriverSchema in the existing container.
			cb.RegisterInstance(schema).As<DriverSchema>().SingleInstance();
			cb.Update(container);
		}
		
		private void RegisterBehaviour(IContainer container)
		{
			var cb = new ContainerBuilder();
			var writer = container.Resolve<DriverBehaviourWriter>();
			// The writer adds its behaviour registrations to cb, and Update then merges them into
			// the container.
			writer.Build(cb);
			cb.Update(container);
		}

		private void InitialiseCoreServices()
		{
			_container.Resolve<IManagerTaskRunner>().RegisterTask(_container.Resolve<TableChangeMonitor>());
			_container.Resolve<IManagerTaskRunner>().RegisterTask(_container.Resolve<SchedulerTask>());
			_container.Resolve<IManagerTaskRunner>().RegisterTask(_container.Resolve<LogCleanerTask>());
			// Failover is triggered from the flag read across the sponsor on the calling task.
			_container.Resolve<IDriverFailoverService>().TriggerFailover(_callingTaskSponsor.Instance.IsInFailoverMode);
			// Resolved last; once set, Launch's error handler logs through this context's logger.
			_coreDriverContext = _container.Resolve<CoreDriverContext>();
		}

		private void InitialiseDynamicServices(List<IDriverModuleLoader> modules)
		{
			foreach (var driverModuleLoader in modules)
			{
				// Loaders receive the complete container only after core tasks and failover are
				// set up.
				driverModuleLoader.Initialise(_container);
			}
		}

		private void StartTaskManagers()
		{
			_container.Resolve<ManagerTaskRunner>().Run();
			_container.Resolve<ChangeHandlerTaskRunner>().Run();
			_container.Resolve<UserTaskRunner>().Run();
		}
	}

	internal class DriverContextInfo : MarshalByRefObject, IDriverContextInfo, ISupervisorContextInfo
	{
		private readonly ISupervisorContextInfo _supervisor;
		/// <summary>
		/// Shared by both public constructors to hold the supervisor details that the Supervisor
		/// region forwards.
		/// </summary>
		private DriverContextInfo(ISupervisorContextInfo coreDetails)
		{
			_supervisor = coreDetails;
		}

		public DriverContextInfo(ISupervisorContextInfo coreDetails, Model.Entities.Node rootNode) : this(coreDetails)
		{
			DriverTypePk = rootNode.Device.DeviceTypeFk;
			DriverPk = rootNode.DeviceFk;
			RootNodePk = rootNode.Pk;
			RootNodeName = rootNode.Name;
			RootTreePath = rootNode.TreePath;
		}

		public DriverContextInfo(ISupervisorContextInfo coreDetails, Solrovia.Unison.Driver.Migration.DriverRow driverRow) : this(coreDetails)
		{
			DriverTypePk = (int)driverRow["DeviceType_fk"];
			DriverPk = (int)driverRow["pk"];

			// The root is the first row with a DBNull Parent_fk that is not deleted. First throws
			// InvalidOperationException when no such row exists.
			var rootNode = driverRow.NodeRows.First(n => n["Parent_fk"] == DBNull.Value && !(bool)n["IsDeleted"]);
			RootNodePk = rootNode.Pk;
			RootNodeName = (string) rootNode["Name"];
			RootTreePath = (string) rootNode["TreePath"];
		}
		
		/// <summary>
		/// Copies the identity values and builds a new SupervisorContextInfo from the source
		/// instead of keeping a reference to it.
		/// </summary>
		public DriverContextInfo(IDriverContextInfo sourceToClone)
		{
			DriverPk = sourceToClone.DriverPk;
			RootNodePk = sourceToClone.RootNodePk;
			RootNodeName = string.Copy(sourceToClone.RootNodeName);
			DriverTypePk = sourceToClone.DriverTypePk;

			_supervisor = new SupervisorContextInfo(sourceToClone);
		}
			
		public int DriverPk { get; }
		public int RootNodePk { get; }
		public string RootNodeName { get; }
		public string RootTreePath { get; }
		public int DriverTypePk { get; }
		/// <summary>
		/// For a root node named "Pump" with Pk 12, this yields "Pump (12)".
		/// </summary>
		public string DebugName => $"{RootNodeName} ({RootNodePk})";
		
		#region Supervisor
		public int ServerPk => _supervisor.ServerPk;

		public string DriverName => _supervisor.DriverName;

		public Guid DriverTypeId => _supervisor.DriverTypeId;

		public System.Globalization.CultureInfo Culture => _supervisor.Culture;

		public string UnisonConnectionString => _supervisor.UnisonConnectionString;
		#endregion
	}
}
