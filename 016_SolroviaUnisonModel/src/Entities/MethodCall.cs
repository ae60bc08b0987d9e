/*
 * Defines the Entity Framework entity for one row of the MethodCall table, which records a single
 * invocation of a Method on a Device and Node. Required foreign keys tie the call to its device,
 * node and method. Nullable keys optionally link the operator, alarm, user, cause, subscriber,
 * source node and term. The row also stores the source address, activation time, queue, sequence,
 * log settings and the response status and data. Its parameter rows hang off MethodCallParams.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    /// <summary>
    /// Serializable allows runtime serializers that require the attribute to process instances of
    /// this class.
    /// </summary>
    [Table("MethodCall")]
    [Serializable]
    public class MethodCall : IKey, IVersionable, IMarkDeleted
    {
        /// <summary>
        /// MethodCallParams starts empty, so parameters can be added to a new call before it is
        /// first saved.
        /// </summary>
        public MethodCall()
        {
            this.MethodCallParams = new System.Collections.Generic.HashSet<MethodCallParam>();
        }
    
        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        /// <summary>
        /// DeviceFk, NodeFk and MethodFk are non-nullable, so a call cannot be saved without all
        /// three references.
        /// </summary>
        [Column("Device_fk")]
        public int DeviceFk { get; set; }
        public virtual Device Device { get; set; }

        [Column("Node_fk")]
        public int NodeFk { get; set; }
        public virtual Node Node { get; set; }

        [Column("Method_fk")]
        public int MethodFk { get; set; }
        public virtual Method Method { get; set; }

        /// <summary>
        /// Nullable int keys make these relationships optional, and a null key leaves the matching
        /// navigation null.
        /// </summary>
        [Column("Operator_fk")]
        public int? OperatorFk { get; set; }
        public virtual Operator Operator { get; set; }

        [Column("Alarm_fk")]
        public int? AlarmFk { get; set; }
        public virtual Alarm Alarm { get; set; }

        [Column("User_fk")]
        public int? UserFk { get; set; }
        public virtual User User { get; set; }

        /// <summary>
        /// CauseText is kept next to CauseFk, so a call can carry free text with or without a
        /// linked Cause row.
        /// </summary>
        [Column("Cause_fk")]
        public int? CauseFk { get; set; }
        public virtual Cause Cause { get; set; }
        
        public string CauseText { get; set; }

        [Column("Subscriber_fk")]
        public int? SubscriberFk { get; set; }
        public virtual Subscriber Subscriber { get; set; }

        /// <summary>
        /// SourceIp is required and limited to 512 characters, so every call must record where it
        /// came from.
        /// </summary>
        [Required]
        [StringLength(512)]
        [Column("SourceIP")]
        public string SourceIp { get; set; }
        
        public System.DateTime ActivationDate { get; set; }

        [Column("QueueID")]
        public Nullable<int> QueueId { get; set; }

        /// <summary>
        /// SourceNode is a second, optional reference to Node alongside the required Node above.
        /// </summary>
        [Column("SourceNode_fk")]
        public int? SourceNodeFk { get; set; }
        public virtual Node SourceNode { get; set; }

        /// <summary>
        /// TermFk is stored as a plain nullable key with no navigation on this class.
        /// </summary>
        [Column("Term_fk")]
        public int? TermFk { get; set; }

        /// <summary>
        /// SequenceId is a nullable Guid; it stays null unless code assigns one.
        /// </summary>
        [Column("SequenceID")]
        public Nullable<Guid> SequenceId { get; set; }
        
        [Column("LogType")]
        public int LogType { get; set; }
        
        [Column("LogName")]
        public string LogName { get; set; }
        
        public int ResponseStatus { get; set; }
        
        public string ResponseData { get; set; }
        
        public string Cookie { get; set; }

        /// <summary>
        /// These version and change columns follow the same pattern as the other versioned
        /// entities: the database computes them, and internal setters keep outside code from
        /// assigning them.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        /// <summary>
        /// The rowversion token makes EF detect a conflicting update to this call and throw instead
        /// of overwriting it.
        /// </summary>
        [Column("sqlversion", TypeName="timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] SqlVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public System.DateTime ChangeDate { get; internal set; }
        public long ChangeFlags { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }
        public bool IsDeleted { get; set; }

        public virtual System.Collections.Generic.ICollection<MethodCallParam> MethodCallParams { get; set; }
    }
}
