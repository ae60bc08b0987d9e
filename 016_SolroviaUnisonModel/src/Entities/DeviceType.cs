/*
 * Maps the DeviceType table to an entity that names an executable and its version string, with a
 * GUID identifier alongside the integer key. An extension method parses that version string. The
 * seven child collections are protected internal, so only this assembly or derived types can reach
 * them, and the constructor starts each one empty.
 */
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Solrovia.Unison.Model.Entities
{
    [Table("DeviceType")]
    public class DeviceType : IKey
    {
        public DeviceType()
        {
            this.Devices = new HashSet<Device>();
            this.DeviceTypeResources = new HashSet<DeviceTypeResource>();
            this.Events = new HashSet<Event>();
            this.Icons = new HashSet<Icon>();
            this.Methods = new HashSet<Method>();
            this.NodeTypes = new HashSet<NodeType>();
            this.TermTemplates = new HashSet<TermTemplate>();
        }
    
        [System.ComponentModel.DataAnnotations.Key]
        [Column(@"pk")]
        public int Pk { 
            get; 
            set; 
        }
  
        public System.Guid DeviceTypeID { 
            get; 
            set; 
        }
  
        [Required]
        [StringLength(512)]
        public string Name { 
            get; 
            set; 
        }
  
        [Required]
        [StringLength(512)]
        public string ExePath { 
            get; 
            set; 
        }
  
        /// <summary>
        /// This is stored as text. ExeVersionAsVersion below turns it into a System.Version for
        /// numeric comparison.
        /// </summary>
        [Required]
        [StringLength(512)]
        public string ExeVersion { 
            get; 
            set; 
        }
  
        public int TypeClass { 
            get; 
            set; 
        }
  
        public bool IsDeleted { 
            get; 
            set; 
        }
  
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { 
            get; 
            set; 
        }
  
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { 
            get; 
            set; 
        }

        [Column(TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] sqlversion { get; set; }
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public System.DateTime ChangeDate { 
            get; 
            set; 
        }
  
        public long ChangeFlags { 
            get; 
            set; 
        }
        
        protected internal virtual ICollection<Device> Devices { get; set; }

        protected internal virtual ICollection<DeviceTypeResource> DeviceTypeResources { get; set; }

        protected internal virtual ICollection<Event> Events { get; set; }

        protected internal virtual ICollection<Icon> Icons { get; set; }

        protected internal virtual ICollection<Method> Methods { get; set; }

        protected internal virtual ICollection<NodeType> NodeTypes { get; set; }

        protected internal virtual ICollection<TermTemplate> TermTemplates { get; set; }
    }
    public static class DeviceTypeExtensions
    {
        /// <summary>
        /// Parses ExeVersion with the Version(string) constructor, which needs two to four
        /// dot-separated non-negative integers. For example, "2.5.1" yields 2.5.1, while "7",
        /// "abc", a component beyond Int32 range or a null string throws and becomes 0.0. A null
        /// deviceType also throws inside the try and yields 0.0, so a bad value cannot be told
        /// apart from a stored "0.0". The fallback has Build and Revision of -1.
        /// </summary>
        public static Version ExeVersionAsVersion(this DeviceType deviceType)
        {
            try
            {
                return new Version(deviceType.ExeVersion);
            }
            catch (Exception)
            {
                return new Version(0, 0);
            }
        }
    }
}
