/*
 * Registers the SSMS driver's behaviour with the host framework through the writer passed to
 * Build. The server node gets lifetime, node-change, access-control, alarm and card-profile
 * handlers, plus three server-level command executors. Every input, output and reader command is
 * routed to GeneralCommandActivator.Execute, so per-command behaviour is decided there rather than
 * here. Build finishes by configuring a static AutoMapper map from SsmsAccessCode to AccessGroup,
 * so that map only exists after Build has run.
 */
using System.Linq.Expressions;

using AutoMapper;

using Solrovia.Unison.Common.Reserved.Command;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Alarms;
using Solrovia.Unison.Driver.Command;
using Solrovia.Unison.Driver.CardProfiles;
using Solrovia.Unison.Model.Entities;

using SSMS.Driver.Commands;
using SSMS.Driver.Handlers;
using SSMS.Driver.Import;
using SSMS.Schema;

namespace SSMS.Driver {
	/// <summary>
	/// Driver behaviour for SSMS.
	/// </summary>
	public class SsmsDriverBehaviour : IDriverBehaviourBuilder {

		/// <summary>
		/// Each registration is keyed by a node type from Schema.Nodes, so handlers apply per kind
		/// of node rather than per instance. The order of the handler registrations carries no data
		/// between them, but CreateMap is deliberately left until the end.
		/// </summary>
		public void Build(IDriverBehaviourWriter writer) {
			writer.LifetimeHandler<Schema.Nodes.SsmsServer, LifetimeServerHandler>();
			writer.NodeChangeHandler<Schema.Nodes.SsmsServer, ConfigServerHandler>();
			writer.AccessControlChangeHandler<Schema.Nodes.SsmsServer, AccessControlHandler>();
			// The alarm callbacks are assigned as method groups, so AlarmHandler's static methods
			// must keep signatures matching the delegate types of Synchronize and Update.
			writer.AlarmChangeHandler<Schema.Nodes.SsmsServer>(h => {
				h.Synchronize = AlarmHandler.Synchronise;
				h.Update = AlarmHandler.Update;
			});
			writer.CardProfileChangeHandler<Schema.Nodes.SsmsServer>(h => {
				// Both card-profile callbacks ignore their arguments and only refresh the state
				// held statically by LifetimeServerHandler. They then return true, so the
				// framework is always told the change succeeded unless the refresh throws.
				h.Synchronize = (n, p) => {
					LifetimeServerHandler.RefreshCurrentCardProfile();
					return true;
				};
				h.Update = (n, c) => {
					LifetimeServerHandler.RefreshCurrentCardProfile();
					return true;
				};
			});

			// Command handlers
			writer.CommandHandler<Schema.Nodes.SsmsServer>(h => {
				// Server-level commands use dedicated executors passed as method groups, unlike
				// the element commands below, which all share one activator.
				h.Register<Schema.Commands.ImportSsmsDevices>(ImportDevicesExecutor.Execute);
				h.Register<Schema.Commands.ImportUserAccess>(ImportAccessExecutor.Execute);
				// Card enrolment is registered on the server node, not on a reader, so a
				// CardWizard command must be issued against the server.
				h.Register<CardWizard>(CardEnrolment.Execute);
			});

			// Element command handlers - DigitalInput
			writer.CommandHandler<Schema.Nodes.Input>(h => {
				h.Register<Schema.Commands.DisableMonitorPoint_CommandInput>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Input>(h => {
				h.Register<Schema.Commands.EnableMonitorPoint_CommandInput>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Input>(h => {
				// Input and output each have their own ReturnToSchedule command type, and readers
				// have a third one. Registering one of them therefore does not cover the other
				// node kinds.
				h.Register<Schema.Commands.ReturnToSchedule_CommandInput>((c, d) => GeneralCommandActivator.Execute(c, d));
			});

			// Element command handlers - DigitalOutput
			writer.CommandHandler<Schema.Nodes.Output>(h => {
				h.Register<Schema.Commands.OutputOff_CommandOutput>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Output>(h => {
				h.Register<Schema.Commands.OutputOn_CommandOutput>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Output>(h => {
				h.Register<Schema.Commands.OutputPulse_CommandOutput>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			writer.CommandHandler<Schema.Nodes.Output>(h => {
				h.Register<Schema.Commands.ReturnToSchedule_CommandOutput>((c, d) => GeneralCommandActivator.Execute(c, d));
			});

			// Element command handlers - Reader
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.ActivateToggleModeCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.CardCommandModeOffCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.CardCommandModeOnCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.CardOnlyCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.CardPinCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.CustCodeOnlyCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.CustCodeOnlyNoStoreCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.DeactivateToggleModeCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.DisableFingerprintModeCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.DisablePushButtonCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.DisableReaderCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.DoorPropOffCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.DoorPropOnCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.EnablePushButtonCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.EnableReaderCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.GrantAccessCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.KeycardInCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.KeycardModeOffCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.KeycardModeOnCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.KeycardOutCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			// Lock and unlock are separate commands, and so are the keycard in/out pair above. The
			// activator receives only the command instance, so the command type alone must
			// identify the action.
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.LockDoorCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.OfficeModeOffCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.PCDoorControlOffCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.PCDoorControlOnCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});


			// The random search, re-enable stopped cards and IDS block removal commands follow the
			// same pass-through pattern as every other reader command.
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.RandomSearchOffCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.RandomSearchOnCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.ReenableStoppedCardsCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.RemoveIDSBlockCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.ReturnToScheduleCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.SingleFingerprintModeCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.TwoFingerprintsModeCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.UnlockDoorCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.UserCodePINCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.UserCodeDisableCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			// The user-code commands are the last reader registrations.
			writer.CommandHandler<Schema.Nodes.Reader>(h => {
				h.Register<Schema.Commands.UserCodeOnlyCommand>((c, d) => GeneralCommandActivator.Execute(c, d));
			});			
			
			// CreateMap runs after all handlers are registered, so any mapping from SsmsAccessCode
			// to AccessGroup done before Build has run would find no configuration.
			CreateMap();
		}

		/// <summary>
		/// The map sets AccessGroup.Name from AccessGroupDescription; AutoMapper fills the other
		/// destination members by matching member names. Mapper.Initialize configures AutoMapper's
		/// static mapper and replaces any earlier static configuration. This means calling
		/// CreateMap again, or calling Initialize elsewhere, discards maps set up before it.
		/// </summary>
		public void CreateMap() {
			Mapper.Initialize(cfg => cfg.CreateMap<SsmsAccessCode, AccessGroup>()
				 .ForMember(dest => dest.Name, source => source.MapFrom(ssmsAGroup => ssmsAGroup.AccessGroupDescription)));
		}

	}
}
