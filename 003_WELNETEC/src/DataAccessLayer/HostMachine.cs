/*
 * Holds one host machine record: network address, client and server permissions, a login option,
 * lock and ping timeouts, a node link and version counters. Every setter goes through the base
 * class's SetProperty, and the node link goes through its foreign key helpers. The [DataMember]
 * scalars form the serialized contract. The Node reference and the child collections are left out
 * of it and are resolved through the base class by key. Refresh merges a freshly loaded copy into
 * this instance field by field. CompareTo orders machines by IP text, with null-IP machines placed
 * after the rest.
 */
using System;
using Solrovia.Unison.Abstractions.Interfaces;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Represents information for the host machine that is running Enterprise Agent or Enterprise Client
	/// </summary>
	[DataContract]
	public class HostMachine : WelnetecEntity, IComparable, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.IHostMachine
	{
		private bool _allowClient;
		private bool _allowServer;
		private AllowMultipleLogins _clientLoginOption;
		private long _createVersion;
		private string _iP;
		private bool _isBlocked;
		private bool _isDeleted;
		private int _lockTimeoutSeconds;
		/// <summary>
		/// _node_fk and _nodeRef hold the same link twice, once as a key and once as a loaded
		/// object. Node_fk and Node pass both fields by ref to the base helpers, so those helpers
		/// may update either one.
		/// </summary>
		private int _node_fk;
		private int _pingTimeoutSeconds;
		private int _pk;
		private long _version;
		private Node _nodeRef;

		/// <summary>
		/// Compares this HostMachine to another HostMachine
		/// </summary>
		/// <param name="obj">The HostMachine to compare this HostMachine to</param>
		/// <returns>-1, 0, or 1 if this HostMachine is less than, equal to, or greater than obj</returns>
		public int CompareTo(Object obj)
		{
			int compareResult;
			HostMachine hostMachine;

			// A null argument sorts this machine after it, and a null IP sorts after any set IP,
			// so the default machine (null IP) sorts last.
			if (null == obj)
			{
				compareResult = 1;
			}
			else
			{
				hostMachine = obj as HostMachine;
				if ((null == IP) || (null == hostMachine.IP))
				{
					// Reached when at least one IP is null, and each null counts as 1. This-null
					// against other-set gives 1 - 0 = 1, this-set against other-null gives 0 - 1 =
					// -1, and both null gives 0.
					compareResult = ((null == IP) ? 1 : 0) - ((null == hostMachine.IP) ? 1 : 0);
				}
				else
				{
					compareResult = IP.CompareTo(hostMachine.IP);
				}
			}

			return compareResult;
		}

		/// <summary>
		/// Same test that HostMachineExtensions.GetDefaultMachine uses to find the default machine,
		/// but this property does not check IsDeleted.
		/// </summary>
		public bool IsDefault { get { return (IP == null); } }
		
		/// <summary>
		/// Gets the Operators that are currently logged in on this HostMachine
		/// </summary>
		public IQueryable<Operator> GetLoggedInOperators()
		{
			// Keeps only primary, non-deleted subscriptions that have an operator. Distinct makes
			// an operator with several such subscriptions on this machine appear once.
			return Subscribers.Where(s => s.Operator_fk != null && s.IsPrimary && !s.IsDeleted).Select(s => s.Operator).Distinct();
		}

		protected override int EntityId
		{
			get { return _pk; }
			// Goes through the private Pk setter, so an id assigned by the base class raises the
			// same change notifications as any other property write.
			set { Pk = value; }
		}

		/// <summary>
		/// For each field, the fresh value is copied in only when NeoCompare.Compare of the current
		/// value and the original's value returns true. With bAutoSyncOnly set, only CreateVersion,
		/// Pk and Version are considered, and every other field keeps its local value.
		/// </summary>
		protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
		{
			HostMachine original = (HostMachine)originalEntity;
			HostMachine fresh = (HostMachine)freshEntity;

			if (!bAutoSyncOnly && NeoCompare.Compare<bool>(AllowClient, original.AllowClient))
			{
				AllowClient = fresh.AllowClient;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<bool>(AllowServer, original.AllowServer))
			{
				AllowServer = fresh.AllowServer;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<AllowMultipleLogins>(ClientLoginOption, original.ClientLoginOption))
			{
				ClientLoginOption = fresh.ClientLoginOption;
			}
			if (NeoCompare.Compare<long>(CreateVersion, original.CreateVersion))
			{
				CreateVersion = fresh.CreateVersion;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare(IP, original.IP))
			{
				IP = fresh.IP;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<bool>(IsBlocked, original.IsBlocked))
			{
				IsBlocked = fresh.IsBlocked;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<bool>(IsDeleted, original.IsDeleted))
			{
				IsDeleted = fresh.IsDeleted;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(LockTimeoutSeconds, original.LockTimeoutSeconds))
			{
				LockTimeoutSeconds = fresh.LockTimeoutSeconds;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(Node_fk, original.Node_fk))
			{
				Node_fk = fresh.Node_fk;
			}
			if (!bAutoSyncOnly && NeoCompare.Compare<int>(PingTimeoutSeconds, original.PingTimeoutSeconds))
			{
				PingTimeoutSeconds = fresh.PingTimeoutSeconds;
			}
			if (NeoCompare.Compare<int>(Pk, original.Pk))
			{
				Pk = fresh.Pk;
			}
			if (NeoCompare.Compare<long>(Version, original.Version))
			{
				Version = fresh.Version;
			}
		}

		/// <summary>
		/// Only [DataMember] members are written by DataContract serialization. A serialized
		/// machine therefore carries its node only as Node_fk, never as the Node object.
		/// </summary>
		[DataMember]
		public bool AllowClient
		{
			get { return _allowClient; }
			set { base.SetProperty<bool>(ref _allowClient, value, "AllowClient"); }
		}

		[DataMember]
		public bool AllowServer
		{
			get { return _allowServer; }
			set { base.SetProperty<bool>(ref _allowServer, value, "AllowServer"); }
		}

		[DataMember]
		public AllowMultipleLogins ClientLoginOption
		{
			get { return _clientLoginOption; }
			set { base.SetProperty<AllowMultipleLogins>(ref _clientLoginOption, value, "ClientLoginOption"); }
		}

		[DataMember]
		public long CreateVersion
		{
			get { return _createVersion; }
			// CreateVersion, IsBlocked, IsDeleted, Pk and Version have private setters, so only
			// code inside this class changes them: Refresh for all five, and EntityId for Pk.
			private set { base.SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
		}

		[DataMember]
		public string IP
		{
			get { return _iP; }
			set { base.SetProperty<string>(ref _iP, value, "IP"); }
		}

		[DataMember]
		public bool IsBlocked
		{
			get { return _isBlocked; }
			private set { base.SetProperty<bool>(ref _isBlocked, value, "IsBlocked"); }
		}

		[DataMember]
		public bool IsDeleted
		{
			get { return _isDeleted; }
			private set { base.SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
		}

		[DataMember]
		public int LockTimeoutSeconds
		{
			get { return _lockTimeoutSeconds; }
			set { base.SetProperty<int>(ref _lockTimeoutSeconds, value, "LockTimeoutSeconds"); }
		}

		[DataMember]
		public int Node_fk
		{
			get { return base.GetForeignKey<Node>(ref _node_fk, _nodeRef); }
			set { base.SetForeignKey<Node>(ref _node_fk, value, ref _nodeRef, "Node_fk"); }
		}

		[DataMember]
		public int PingTimeoutSeconds
		{
			get { return _pingTimeoutSeconds; }
			set { base.SetProperty<int>(ref _pingTimeoutSeconds, value, "PingTimeoutSeconds"); }
		}

		[DataMember]
		public int Pk
		{
			get { return _pk; }
			private set { base.SetProperty<int>(ref _pk, value, "Pk"); }
		}

		[DataMember]
		public long Version
		{
			get { return _version; }
			private set { base.SetProperty<long>(ref _version, value, "Version"); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<AreaOfResponsibilityFailover> AreaOfResponsibilityFailovers
		{
			// Each collection holds the child rows whose HostMachine_fk matches this machine,
			// looked up through the base class. The collections are excluded from serialization.
			get { return base.GetCollection<AreaOfResponsibilityFailover>(o => o.HostMachine_fk); }
		}

		public Node Node
		{
			get { return base.GetReference<Node>(ref _nodeRef, _node_fk); }
			set { base.SetReference<Node>(ref _nodeRef, value, ref _node_fk, "Node"); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<OperatorGroupMember> OperatorGroupMembers
		{
			get { return base.GetCollection<OperatorGroupMember>(o => o.HostMachine_fk); }
		}

		[IgnoreDataMember]
		public NeoEntityCollection<Subscriber> Subscribers
		{
			get { return base.GetCollection<Subscriber>(o => o.HostMachine_fk); }
		}
	}
}
