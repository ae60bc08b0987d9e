/*
 * Defines the Entity Framework entity for the Method table. A Method row points to a DeviceType
 * and an Icon by foreign key, and carries its name, flags, designer group and version columns. It
 * also holds collections of the rows that refer back to it, such as method calls, parameter
 * descriptions and node-type links. Entity Framework fills the version and change columns from the
 * database, while CompositeVersion exists only in memory.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    /// <summary>
    /// EF maps the class to the Method table by the Table attribute; the interfaces let shared code
    /// handle keys, versions and soft deletion across entity types.
    /// </summary>
    [Table("Method")]
    public class Method : IKey, IVersionable, ICompositeVersionable, IMarkDeleted
    {
        /// <summary>
        /// Each collection starts as an empty HashSet, so a new Method can have related rows added
        /// before it is saved without a null check.
        /// </summary>
        public Method()
        {
            this.AlarmActions = new System.Collections.Generic.HashSet<AlarmAction>();
            this.AutoActions = new System.Collections.Generic.HashSet<AutoAction>();
            this.GraphicObjectActions = new System.Collections.Generic.HashSet<GraphicObjectAction>();
            this.MethodCalls = new System.Collections.Generic.HashSet<MethodCall>();
            this.MethodParamDescs = new System.Collections.Generic.HashSet<MethodParamDesc>();
            this.NodeTypeMethods = new System.Collections.Generic.HashSet<NodeTypeMethod>();
        }
    
        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        /// <summary>
        /// A non-nullable int foreign key makes the DeviceType relationship required under EF
        /// conventions, so every Method must reference a device type.
        /// </summary>
        [Column("DeviceType_fk")]
        public int DeviceTypeFk { get; set; }
        public virtual DeviceType DeviceType { get; set; }

        /// <summary>
        /// IconFk is likewise a non-nullable int, so every Method must reference an Icon.
        /// </summary>
        [Column("Icon_fk")]
        public int IconFk { get; set; }
        public virtual Icon Icon { get; set; }
        
        
        /// <summary>
        /// Required rejects null during validation, and StringLength caps the value at 512
        /// characters and sizes the column.
        /// </summary>
        [Required]
        [StringLength(512)]
        public string Name { get; set; }
        public int MethodID { get; set; }
        
        /// <summary>
        /// AllowEmptyStrings lets "" pass validation while null still fails, so PPageURL may be
        /// blank but must be set.
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        [StringLength(512)]
        public string PPageURL { get; set; }
        public int MethodFlags { get; set; }

        [Column("QueueID")]
        public Nullable<int> QueueId { get; set; }
        
        [Required(AllowEmptyStrings = true)]
        [StringLength(255)]
        public string DesignerGroup { get; set; }

        /// <summary>
        /// The database computes this value; EF reads it back after a save and never sends it, and
        /// the internal setter keeps code outside the assembly from assigning it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        /// <summary>
        /// As a rowversion concurrency token, SqlVersion makes EF add it to the WHERE clause of
        /// updates, so saving a row someone else changed since it was read raises a concurrency
        /// exception.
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

        /// <summary>
        /// Protected internal navigations can only be reached from inside this assembly or from
        /// derived classes, while NodeTypeMethods below is public.
        /// </summary>
        protected internal virtual System.Collections.Generic.ICollection<AlarmAction> AlarmActions { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<AutoAction> AutoActions { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<AutoAction> AutoActionsTriggerMethods { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<GraphicObjectAction> GraphicObjectActions { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<MethodCall> MethodCalls { get; set; }
        protected internal virtual System.Collections.Generic.ICollection<MethodParamDesc> MethodParamDescs { get; set; }
        public virtual System.Collections.Generic.ICollection<NodeTypeMethod> NodeTypeMethods { get; set; }

        /// <summary>
        /// NotMapped keeps CompositeVersion out of the table, so it holds only what code sets in
        /// memory and resets to 0 on each load.
        /// </summary>
        [NotMapped]
        public long CompositeVersion { get; set; }
    }
}
