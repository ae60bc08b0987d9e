/*
 * Maps a subscriber row that is linked to a device, a node, or an operator with an operator group
 * and host machine, and holds its ping and lock timeouts, state and version counters. The
 * NewDefault factories fill in the timeouts, and only the operator overload uses host-machine
 * values and applies lower bounds. Each association is held as a nullable key field plus a cached
 * reference field, and both the key property and the navigation property pass that pair to
 * base-class helpers. Refresh merges a freshly loaded copy field by field. The table extensions
 * query subscribers that are not deleted and whose state is below Terminated.
 */
using System;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;
using System.Data.Common;
using System.Data;
using System.Linq.Expressions;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    [DataContract]
    public class Subscriber : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, Solrovia.Unison.Abstractions.Interfaces.IDatabaseEntity, Solrovia.Unison.Abstractions.Interfaces.IDatastoreEntity, Solrovia.Unison.Abstractions.Interfaces.ISubscriber
    {
        /// <summary>
        /// Has no DataMember and is not touched by Refresh, so it exists only on this in-memory
        /// instance, and only code in the same assembly can set it.
        /// </summary>
        public long LastVersion { get; internal set; }
        /// <summary>
        /// True once more than a tenth of PingTimeoutSeconds has passed since LastPing. The
        /// division is integer, so 300 gives a 30-second threshold and any value under 10 gives 0.
        /// Math.Abs means a LastPing in the future also counts by its distance. Because LastPing
        /// starts at DateTime.MinValue, a fresh instance reports true.
        /// </summary>
        public bool NeedsPing => Math.Abs((DateTime.UtcNow - this.LastPing).TotalSeconds) > this.PingTimeoutSeconds / 10;

        /// <summary>
        /// The device and node overloads take the timeouts as given, defaulting to 300 and 600
        /// seconds, with no lower bound and no host machine.
        /// </summary>
        public static Subscriber NewDefault(Device pDevice, int? pingTimeout = null, int? lockTimeout = null)
        {
            return new Subscriber { Device = pDevice, PingTimeoutSeconds = pingTimeout ?? 300, LockTimeoutSeconds = lockTimeout ?? 600 };
        }

        public static Subscriber NewDefault(Node pNode, int? pingTimeout = null, int? lockTimeout = null)
        {
            return new Subscriber { Node = pNode, PingTimeoutSeconds = pingTimeout ?? 300, LockTimeoutSeconds = lockTimeout ?? 600 };
        }

        public static Subscriber NewDefault(Operator pOperator, OperatorGroup pGroup, HostMachine hostMachine, int? pingTimeoutSeconds = null, int? lockTimeoutSeconds = null)
        {
            var subscriber = new Subscriber
            {
                Operator = pOperator,
                OperatorGroup = pGroup
            };
            // An explicit argument wins, then the host machine's value, then 300, and the result
            // is never below 10 seconds.
            subscriber.PingTimeoutSeconds = Math.Max(pingTimeoutSeconds ?? hostMachine?.PingTimeoutSeconds ?? 300, 10);
            // Reads the already clamped PingTimeoutSeconds, so this must run after the line above.
            // The lock timeout is kept at least as long as the ping timeout and at least 20
            // seconds. Example: ping 5, lock 15 and no host give ping 10 and lock max(15, 10, 20)
            // = 20.
            subscriber.LockTimeoutSeconds = new[] { lockTimeoutSeconds ?? hostMachine?.LockTimeoutSeconds ?? 600, subscriber.PingTimeoutSeconds, 20 }.Max();
            // Only this overload records a host machine; the device and node overloads leave it
            // unset.
            subscriber.HostMachine = hostMachine;

            return subscriber;
        }

        /// <summary>
        /// Returns the subscriber's host machine, or the default host machine.
        /// </summary>
        /// <returns>The subscriber's host machine.</returns>
        public HostMachine GetHostMachine()
        {
            return this.HostMachine ?? this.Context.HostMachines.GetDefaultMachine();
        }

        /// <summary>
        /// Hands Pk to the base class as the entity's identity; reads and writes go straight to Pk.
        /// </summary>
        protected override int EntityId
        {
            get { return this.Pk; }
            set { this.Pk = value; }
        }

        /// <summary>
        /// Copies each field from freshEntity only where NeoCompare.Compare of this instance's
        /// value and the originalEntity value returns true. With bAutoSyncOnly set, only
        /// CreateVersion, Pk and Version are considered, and every other field keeps its current
        /// value. Both arguments are cast to Subscriber, so any other entity type throws
        /// InvalidCastException.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            var oldInst = (Subscriber)originalEntity;
            var newInst = (Subscriber)freshEntity;

            if (NeoCompare.Compare(this.CreateVersion, oldInst.CreateVersion))
                this.CreateVersion = newInst.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Device_fk, oldInst.Device_fk))
                this.Device_fk = newInst.Device_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.HostMachine_fk, oldInst.HostMachine_fk))
                this.HostMachine_fk = newInst.HostMachine_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, oldInst.IsDeleted))
                this.IsDeleted = newInst.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsPrimary, oldInst.IsPrimary))
                this.IsPrimary = newInst.IsPrimary;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.LockTimeoutSeconds, oldInst.LockTimeoutSeconds))
                this.LockTimeoutSeconds = newInst.LockTimeoutSeconds;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Node_fk, oldInst.Node_fk))
                this.Node_fk = newInst.Node_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Operator_fk, oldInst.Operator_fk))
                this.Operator_fk = newInst.Operator_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.OperatorGroup_fk, oldInst.OperatorGroup_fk))
                this.OperatorGroup_fk = newInst.OperatorGroup_fk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.PingTimeoutSeconds, oldInst.PingTimeoutSeconds))
                this.PingTimeoutSeconds = newInst.PingTimeoutSeconds;
            if (NeoCompare.Compare(this.Pk, oldInst.Pk))
                this.Pk = newInst.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.State, oldInst.State))
                this.State = newInst.State;
            if (NeoCompare.Compare(this.Version, oldInst.Version))
                this.Version = newInst.Version;
        }
        /// <summary>
        /// Backing fields are written only through SetProperty, SetForeignKey and SetReference. The
        /// keys are nullable because each factory sets only some of device, node, operator, group
        /// and host machine.
        /// </summary>
        private long _createVersion;

        private System.Nullable<int> _device_fk;

        private System.Nullable<int> _hostMachine_fk;

        private bool _isDeleted;

        private bool _isPrimary;

        private int _lockTimeoutSeconds;

        private System.Nullable<int> _node_fk;

        private System.Nullable<int> _operator_fk;

        private System.Nullable<int> _operatorGroup_fk;

        private int _pingTimeoutSeconds;

        private int _pk;

        private SubscriberState _state;

        private long _version;

        /// <summary>
        /// Cached references pair with the key fields above. For each association, the key property
        /// and the navigation property both pass this same pair to the base helpers.
        /// </summary>
        private Device _deviceRef;

        private HostMachine _hostMachineRef;

        private Node _nodeRef;

        private Operator _operatorRef;

        private OperatorGroup _operatorGroupRef;

        [DataMember]
        public long CreateVersion
        {
            get
            {
                return this._createVersion;
            }
            // The setter is private, so outside this class the value changes only through Refresh
            // or data-contract deserialization.
            private set
            {
                SetProperty(ref this._createVersion, value);
            }
        }

        [DataMember]
        public System.Nullable<int> Device_fk
        {
            get
            {
                // The getter passes the cached reference along with the key field, and every *_fk
                // property below follows the same pattern with its own pair.
                return GetForeignKey(ref this._device_fk, this._deviceRef);
            }
            private set
            {
                SetForeignKey<Device>(ref this._device_fk, value, ref this._deviceRef);
            }
        }

        [DataMember]
        public System.Nullable<int> HostMachine_fk
        {
            get
            {
                return GetForeignKey(ref this._hostMachine_fk, this._hostMachineRef);
            }
            private set
            {
                SetForeignKey<HostMachine>(ref this._hostMachine_fk, value, ref this._hostMachineRef);
            }
        }

        [DataMember]
        public bool IsDeleted
        {
            get
            {
                return this._isDeleted;
            }
            private set
            {
                SetProperty(ref this._isDeleted, value);
            }
        }

        [DataMember]
        public bool IsPrimary
        {
            get
            {
                return this._isPrimary;
            }
            private set
            {
                SetProperty(ref this._isPrimary, value);
            }
        }

        [DataMember]
        public int LockTimeoutSeconds
        {
            get
            {
                return this._lockTimeoutSeconds;
            }
            private set
            {
                SetProperty(ref this._lockTimeoutSeconds, value);
            }
        }

        [DataMember]
        public System.Nullable<int> Node_fk
        {
            get
            {
                return GetForeignKey(ref this._node_fk, this._nodeRef);
            }
            private set
            {
                SetForeignKey<Node>(ref this._node_fk, value, ref this._nodeRef);
            }
        }

        [DataMember]
        public System.Nullable<int> Operator_fk
        {
            get
            {
                return GetForeignKey(ref this._operator_fk, this._operatorRef);
            }
            private set
            {
                SetForeignKey<Operator>(ref this._operator_fk, value, ref this._operatorRef);
            }
        }

        [DataMember]
        public System.Nullable<int> OperatorGroup_fk
        {
            get
            {
                return GetForeignKey(ref this._operatorGroup_fk, this._operatorGroupRef);
            }
            private set
            {
                SetForeignKey<OperatorGroup>(ref this._operatorGroup_fk, value, ref this._operatorGroupRef);
            }
        }

        [DataMember]
        public int PingTimeoutSeconds
        {
            get
            {
                return this._pingTimeoutSeconds;
            }
            private set
            {
                SetProperty(ref this._pingTimeoutSeconds, value);
            }
        }

        [DataMember]
        public int Pk
        {
            get
            {
                return this._pk;
            }
            private set
            {
                SetProperty(ref this._pk, value);
            }
        }

        [DataMember]
        public SubscriberState State
        {
            get
            {
                return this._state;
            }
            private set
            {
                SetProperty(ref this._state, value);
            }
        }

        [DataMember]
        public long Version
        {
            get
            {
                return this._version;
            }
            private set
            {
                SetProperty(ref this._version, value);
            }
        }

        /// <summary>
        /// Child collections are built on demand by GetCollection and matched on each child's
        /// Subscriber_fk. They carry IgnoreDataMember, so a serialized copy holds only the scalar
        /// columns and keys.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AreaOfResponsibilityOperator> AreaOfResponsibilityOperators
        {
            get
            {
                return GetCollection<AreaOfResponsibilityOperator>(o => o.Subscriber_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<MethodCall> MethodCalls
        {
            get
            {
                return GetCollection<MethodCall>(o => o.Subscriber_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<SelectedSegmentationProfile> SelectedSegmentationProfiles
        {
            get
            {
                return GetCollection<SelectedSegmentationProfile>(o => o.Subscriber_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<Subscriber_DbSnapshot> Subscriber_DbSnapshots
        {
            get
            {
                return GetCollection<Subscriber_DbSnapshot>(o => o.Subscriber_fk);
            }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<Subscriber_DbState> Subscriber_DbStates
        {
            get
            {
                return GetCollection<Subscriber_DbState>(o => o.Subscriber_fk);
            }
        }

        /// <summary>
        /// Navigation properties have no DataMember, so serialization carries only the matching
        /// *_fk value.
        /// </summary>
        public Device Device
        {
            get
            {
                return GetReference(ref this._deviceRef, this._device_fk);
            }
            private set
            {
                SetReference(ref this._deviceRef, value, ref this._device_fk);
            }
        }

        public HostMachine HostMachine
        {
            get
            {
                return GetReference(ref this._hostMachineRef, this._hostMachine_fk);
            }
            private set
            {
                SetReference(ref this._hostMachineRef, value, ref this._hostMachine_fk);
            }
        }

        public Node Node
        {
            get
            {
                return GetReference(ref this._nodeRef, this._node_fk);
            }
            private set
            {
                SetReference(ref this._nodeRef, value, ref this._node_fk);
            }
        }

        public Operator Operator
        {
            get
            {
                return GetReference(ref this._operatorRef, this._operator_fk);
            }
            private set
            {
                SetReference(ref this._operatorRef, value, ref this._operator_fk);
            }
        }

        public OperatorGroup OperatorGroup
        {
            get
            {
                return GetReference(ref this._operatorGroupRef, this._operatorGroup_fk);
            }
            private set
            {
                SetReference(ref this._operatorGroupRef, value, ref this._operatorGroup_fk);
            }
        }

        /// <summary>
        /// Matched on Subscriber_fk like the collections above.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<Subscriber_State> Subscriber_States
        {
            get
            {
                return GetCollection<Subscriber_State>(o => o.Subscriber_fk);
            }
        }

        /// <summary>
        /// Exists only in memory, with no DataMember and no Refresh handling. It starts at
        /// DateTime.MinValue, so NeedsPing stays true until assembly code sets it.
        /// </summary>
        internal DateTime LastPing { get; set; } = DateTime.MinValue;

        public Subscriber()
        {
        }
    }

    static public class SubscriberTableExtensions
    {
        /// <summary>
        /// Returns a subscriber for the device whose State sorts below Terminated in enum order and
        /// that passes NotDeleted(), or null when none does. With several matches, FirstOrDefault
        /// has no ordering, so which one returns is not fixed.
        /// </summary>
        static public Subscriber GetSubscriber(this DatastoreTable<Subscriber> pThis, Device pDevice)
        {
            return (from s in pThis where s.Device == pDevice && s.State < SubscriberState.Terminated select s).NotDeleted().FirstOrDefault();
        }

        /// <summary>
        /// The same lookup, keyed on the node.
        /// </summary>
        static public Subscriber GetSubscriber(this DatastoreTable<Subscriber> pThis, Node pNode)
        {
            return (from s in pThis where s.Node == pNode && s.State < SubscriberState.Terminated select s).NotDeleted().FirstOrDefault();
        }

        /// <summary>
        /// Builds a deferred query for subscribers that are primary, not deleted, below Terminated,
        /// and in a group whose type is not Coordination. Nothing runs until the caller enumerates
        /// the result.
        /// </summary>
        public static IQueryable<Subscriber> GetAttendingSubscribers(this DatastoreTable<Subscriber> profiles)
        {
            return profiles.Where(s => s.IsPrimary && s.OperatorGroup.GroupType != OperatorGroupType.Coordination && !s.IsDeleted && s.State < SubscriberState.Terminated);
        }
    }
}
