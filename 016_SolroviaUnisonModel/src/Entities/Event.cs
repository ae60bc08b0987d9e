/*
 * Maps the Event table to an entity owned by a device type and linked to an icon. It holds an
 * identifier, a default value, flags and grouping data. Its six child collections start empty in
 * the constructor, and only this assembly or derived types can reach them. The version fields are
 * filled by the database and assigned only from inside this assembly, while CompositeVersion
 * exists only in memory.
 */
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Solrovia.Unison.Model.Entities
{
    [Table("Event")]
    public class Event : IKey, IVersionable, ICompositeVersionable, IMarkDeleted
    {
        public Event()
        {
            this.EventValueDescs = new HashSet<EventValueDesc>();
            this.NodeTypeEvents = new HashSet<NodeTypeEvent>();
            this.NodeTypeMethods = new HashSet<NodeTypeMethod>();
            this.Terms = new HashSet<Term>();
            this.TermStates = new HashSet<Term_State>();
            this.TermTemplateConfigs = new HashSet<TermTemplateConfig>();
        }
    
        [System.ComponentModel.DataAnnotations.Key]
        [Column(@"pk")]
        public int Pk { 
            get; 
            set; 
        }

        [Column("DeviceType_fk")]
        public int DeviceTypeFk { get; set; }
        public virtual DeviceType DeviceType { get; set; }

        [Column("Icon_fk")]
        public int IconFk { get; set; }
        public virtual Icon Icon { get; set; }

        [Required]
        [StringLength(512)]
        public string Name { 
            get; 
            set; 
        }
  
        /// <summary>
        /// EventId is separate from the primary key Pk, and the attribute maps it to the EventID
        /// column.
        /// </summary>
        [Column("EventID")]
        public int EventId { 
            get; 
            set; 
        }
  
        public int DefaultValue { 
            get; 
            set; 
        }
  
        public int EventFlags { 
            get; 
            set; 
        }
  
        /// <summary>
        /// Unlike Name, DesignerGroup has no Required attribute, so null is allowed, and its limit
        /// is 255 characters.
        /// </summary>
        [StringLength(255)]
        public string DesignerGroup { 
            get; 
            set; 
        }
  
        public int ModePriority { 
            get; 
            set; 
        }
  
        public int EventGlobalType { 
            get; 
            set; 
        }
  
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { 
            get; 
            internal set; 
        }

        /// <summary>
        /// Concurrency token: the database rewrites it on each change, and an update fails if the
        /// stored value differs from the one loaded.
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

        protected internal virtual ICollection<EventValueDesc> EventValueDescs { get; set; }

        protected internal virtual ICollection<NodeTypeEvent> NodeTypeEvents { get; set; }

        protected internal virtual ICollection<NodeTypeMethod> NodeTypeMethods { get; set; }

        protected internal virtual ICollection<Term> Terms { get; set; }

        protected internal virtual ICollection<Term_State> TermStates { get; set; }

        protected internal virtual ICollection<TermTemplateConfig> TermTemplateConfigs { get; set; }

        /// <summary>
        /// NotMapped keeps this out of the table, so it is zero after loading until code sets it.
        /// Its setter is public, unlike the other version fields.
        /// </summary>
        [NotMapped]
        public long CompositeVersion { get; set; }

    }
}
