/*
 * Maps one row of the AutoAction table through Entity Framework data annotations. Each row is a
 * named action with a required node and method, and it can also point to an alarm type, a trigger
 * and a limit. It holds timing, priority and flag values, plus a set of AutoActionParam rows. The
 * database fills the version and change-date columns itself, and the timestamp column is the
 * optimistic concurrency token, so values set on these in code are not written back.
 */
namespace Solrovia.Unison.Model.Entities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using Unison.Model.Interfaces;

    [Table("AutoAction")]
    public class AutoAction : IKey
    {
        public AutoAction()
        { 
            // Starts with an empty set, so a new action can take parameters before it is saved
            // without a null check.
            this.AutoActionParams = new HashSet<AutoActionParam>();
        }

        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        [Required]
        [StringLength(512)]
        public string Name { get; set; }        
        
        /// <summary>
        /// The nullable keys may stay null, so an action need not name an alarm type, trigger or
        /// limit; Node_fk and Method_fk are plain ints and always carry a value.
        /// </summary>
        public int? AlarmType_fk { get; set; }                
       
        public int? TriggerNode_fk { get; set; }                
        
        public int? TriggerTerm_fk { get; set; }                
        public int? TriggerMethod_fk { get; set; }
        
        public int? LimitTerm_fk { get; set; }                
        
        public int Node_fk { get; set; }                
        
        public int Method_fk { get; set; }                
        
        public int TriggerCode { get; set; }                
        
        public int DelaySeconds { get; set; }                
        
        public int ActionFlags { get; set; }                
        
        public int Priority { get; set; }

        public bool IsDeleted { get; set; }

        public bool RequireConfirmation { get; set; }

        /// <summary>
        /// Computed columns are left out of the insert and update statements Entity Framework sends
        /// and are read back from the database afterwards.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }

        [Column(TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] sqlversion { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }

        public long ChangeFlags { get; set; }

        // Navigation properties
        public virtual AlarmType AlarmType { get; set; }
        
        public virtual Term Term { get; set; }
        
        public virtual Method Method { get; set; }
        
        public virtual Node Node { get; set; }
        
        public virtual Node Node1 { get; set; }
        
        public virtual Term Term1 { get; set; }
        public virtual Method TriggerMethod { get; set; }
        
        public virtual ICollection<AutoActionParam> AutoActionParams { get; set; }
    }
}
