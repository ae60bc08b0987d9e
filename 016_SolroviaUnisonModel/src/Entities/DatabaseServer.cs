/*
 * Maps one row of the DatabaseServer table to an Entity Framework class for a database server that
 * belongs to a node. It holds two connection strings, each with a backup path and schedule fields,
 * plus an archive location with its own schedule, and a set of flags. The constructor fills the
 * three child collections with empty HashSets. Loaded instances reach their related rows through
 * the virtual navigation properties. CreateVersion, Version and ChangeDate come from the database,
 * and sqlversion is the row-version token checked on updates.
 */
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Solrovia.Unison.Model.Entities
{
    [Table("DatabaseServer")]
    public class DatabaseServer : IKey
    {
        /// <summary>
        /// Starting each collection empty rather than null lets callers add children before the
        /// entity is saved, without null checks.
        /// </summary>
        public DatabaseServer()
        {
            this.DbVersions = new HashSet<DbVersion>();
            this.Subscriber_DbSnapshot = new HashSet<Subscriber_DbSnapshot>();
            this.Subscriber_DbState = new HashSet<Subscriber_DbState>();
        }
    
        [System.ComponentModel.DataAnnotations.Key]
        [Column(@"pk")]
        public int Pk { 
            get; 
            set; 
        }
  
        public int Node_fk { 
            get; 
            set; 
        }
  
        public int DatabaseId { 
            get; 
            set; 
        }
  
        /// <summary>
        /// Required rejects null, empty and whitespace-only values during validation, and
        /// StringLength caps the value at 512 characters. The same pair guards the log connection
        /// string, both backup paths and the archive path.
        /// </summary>
        [Required]
        [StringLength(512)]
        public string MainConnectionString { 
            get; 
            set; 
        }
  
        [Required]
        [StringLength(512)]
        public string MainBackupPath { 
            get; 
            set; 
        }
  
        public int MainBackupDays { 
            get; 
            set; 
        }
  
        public System.DateTime MainBackupTime { 
            get; 
            set; 
        }
  
        public int LiveLogDays { 
            get; 
            set; 
        }
  
        public int MoveLogsMinutes { 
            get; 
            set; 
        }
  
        public bool AutoMainBackup { 
            get; 
            set; 
        }
  
        [Required]
        [StringLength(512)]
        public string LogConnectionString { 
            get; 
            set; 
        }
  
        [Required]
        [StringLength(512)]
        public string LogBackupPath { 
            get; 
            set; 
        }
  
        public int LogBackupDays { 
            get; 
            set; 
        }
  
        public System.DateTime LogBackupTime { 
            get; 
            set; 
        }
  
        public bool AutoLogBackup { 
            get; 
            set; 
        }
  
        [Required]
        [StringLength(512)]
        public string ArchivePath { 
            get; 
            set; 
        }
  
        public int ArchiveDays { 
            get; 
            set; 
        }
  
        public System.DateTime ArchiveTime { 
            get; 
            set; 
        }
  
        public bool AutoArchive { 
            get; 
            set; 
        }
  
        public bool MountNewArchives { 
            get; 
            set; 
        }
  
        public bool IsDefault { 
            get; 
            set; 
        }
  
        public bool IsDeleted { 
            get; 
            set; 
        }
  
        /// <summary>
        /// Computed means the database supplies this value on insert and update. The framework
        /// reads it back and never writes what is set here.
        /// </summary>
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

        /// <summary>
        /// The lowercase name maps this to the sqlversion column by name. Timestamp makes it a
        /// concurrency token, so an update whose stored value no longer matches fails with a
        /// concurrency exception instead of overwriting another write.
        /// </summary>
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
        
        public virtual Node Node { 
            get; 
            set;
        }

        public virtual ICollection<DbVersion> DbVersions { get; set; }

        public virtual ICollection<Subscriber_DbSnapshot> Subscriber_DbSnapshot { get; set; }

        public virtual ICollection<Subscriber_DbState> Subscriber_DbState { get; set; }
    }
}
