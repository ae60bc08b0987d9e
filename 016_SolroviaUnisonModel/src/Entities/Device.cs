/*
 * Maps the Device table to a serializable entity that references a device type, a calendar and an
 * optional term template. It holds debug, log-cleanup and enable settings, and owns failovers,
 * method calls, nodes and subscribers, each collection started empty by the constructor. The
 * version-tracking properties have internal setters, so code outside this assembly can read them
 * but not assign them. IsDeleted stays publicly settable.
 */
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Solrovia.Unison.Model.Entities
{
    [Serializable]
    [Table("Device")]
    public class Device : IKey, IVersionable, IMarkDeleted
    {
        public Device()
        {
            this.DeviceFailovers = new HashSet<DeviceFailover>();
            this.MethodCalls = new HashSet<MethodCall>();
            this.Nodes = new HashSet<Node>();
            this.Subscribers = new HashSet<Subscriber>();
        }
    
        [System.ComponentModel.DataAnnotations.Key]
        [Column(@"pk")]
        public int Pk { 
            get; 
            set; 
        }

        /// <summary>
        /// The column names carry an underscore suffix and the property names do not, so each
        /// Column attribute keeps the mapping. The non-nullable ints make DeviceType and Calendar
        /// required.
        /// </summary>
        [Column("DeviceType_fk")]
        public int DeviceTypeFk { get; set; }
        public virtual DeviceType DeviceType { get; set; }
        
        [Column("Calendar_fk")]
        public int CalendarFk { get; set; }
        public virtual Calendar Calendar { get; set; }
        
        /// <summary>
        /// This is nullable, so a device can exist without a term template.
        /// </summary>
        [Column("TermTemplate_fk")]
        public int? TermTemplateFk { get; set; }
        public virtual TermTemplate TermTemplate { get; set; }

        public int DebugLevel { 
            get; 
            set; 
        }
  
        public bool DebugToFile { 
            get; 
            set; 
        }
  
        public bool EnableCleanup { 
            get; 
            set; 
        }
  
        public int KeepLogs { 
            get; 
            set; 
        }
  
        public int CleanupTime { 
            get; 
            set; 
        }
  
        public bool Enabled { 
            get; 
            set; 
        }
  
        public bool EnableTransmissionLog { 
            get; 
            set; 
        }
  
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        /// <summary>
        /// Row-version concurrency token stored in the sqlversion column. The database regenerates
        /// it on each write, and it is compared on update.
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
        public virtual ICollection<DeviceFailover> DeviceFailovers { get; set; }
        public virtual ICollection<MethodCall> MethodCalls { get; set; }
        public virtual ICollection<Node> Nodes { get; set; }
        public virtual ICollection<Subscriber> Subscribers { get; set; }
    }
}
