/*
 * Maps a row of the Subscriber table to an object. It holds flags and timeouts, optional links to
 * a host machine, device, node, operator and operator group, an owner identifier,
 * database-maintained version columns and six child collections. Each link is a nullable foreign
 * key, paired with a navigation property for every link except the host machine. The version
 * columns have internal setters, so only code in this assembly can assign them, and
 * CompositeVersion lives only in memory.
 */
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Solrovia.Unison.Model.Entities
{
    [System.ComponentModel.DataAnnotations.Schema.Table("Subscriber")]
    public class Subscriber : IKey, IVersionable, ICompositeVersionable, IMarkDeleted
    {
        /// <summary>
        /// Starts each child collection empty, so additions on an unsaved subscriber never meet a
        /// null collection.
        /// </summary>
        public Subscriber()
        {
            MethodCalls = new HashSet<MethodCall>();
            SelectedSegmentationProfiles = new HashSet<SelectedSegmentationProfile>();
            SubscriberDbSnapshots = new HashSet<Subscriber_DbSnapshot>();
            SubscriberDbStates = new HashSet<Subscriber_DbState>();
            SubscriberStates = new HashSet<Subscriber_State>();
            TermLocks = new HashSet<TermLock>();
        }

        [Key]
        [Column("pk")]
        public int Pk { get; set; }


        [Column("IsPrimary")]
        public bool IsPrimary { get; set; }

        [Column("State")]
        public int State { get; set; }

        /// <summary>
        /// Only the key is held for the host machine; this class has no navigation property for it,
        /// so the related row must be looked up by this value.
        /// </summary>
        [Column("HostMachine_fk")]
        public int? HostMachineFk { get; set; }

        /// <summary>
        /// Nullable, so a subscriber may be stored with no device; the same holds for the node,
        /// operator and operator group keys below.
        /// </summary>
        [Column("Device_fk")]
        public int? DeviceFk { get; set; }

        public virtual Device Device { get; set; }

        [Column("Node_fk")]
        public int? NodeFk { get; set; }

        public virtual Node Node { get; set; }

        [Column("Operator_fk")]
        public int? OperatorFk { get; set; }

        public virtual Operator Operator { get; set; }

        [Column("OperatorGroup_fk")]
        public int? OperatorGroupFk { get; set; }

        public virtual OperatorGroup OperatorGroup { get; set; }

        /// <summary>
        /// Both timeouts are whole seconds stored as plain ints, and this class applies no range
        /// check to them.
        /// </summary>
        public int LockTimeoutSeconds { get; set; }

        public int PingTimeoutSeconds { get; set; }

        [Column("OwnerID")]
        [StringLength(255)]
        public string OwnerId { get; set; }


        /// <summary>
        /// Outside this assembly the value is read-only, while the database computes it on every
        /// insert and update.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        /// <summary>
        /// The explicit column name keeps the lowercase sqlversion column behind a PascalCase
        /// property. The value is the concurrency token checked when the row is updated or deleted.
        /// </summary>
        [Column("sqlversion", TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] SqlVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; internal set; }

        public long ChangeFlags { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// NotMapped, so the value is neither saved nor loaded and stays zero after a query until
        /// code sets it.
        /// </summary>
        [NotMapped]
        public long CompositeVersion { get; set; }


        protected internal virtual ICollection<MethodCall> MethodCalls { get; set; }

        protected internal virtual ICollection<SelectedSegmentationProfile> SelectedSegmentationProfiles { get; set; }

        protected internal virtual ICollection<Subscriber_DbSnapshot> SubscriberDbSnapshots { get; set; }

        protected internal virtual ICollection<Subscriber_DbState> SubscriberDbStates { get; set; }

        protected internal virtual ICollection<Subscriber_State> SubscriberStates { get; set; }

        protected internal virtual ICollection<TermLock> TermLocks { get; set; }
    }
}
