/*
 * Defines the Entity Framework entity for the MethodParamDesc table, which describes one parameter
 * of a Method by its name, data type, id and default value. A row belongs to a Method through
 * Method_fk and the Method navigation. The alarm-action, auto-action, graphic-object-action and
 * method-call parameter rows that use this description hang off its collections. Deletion is
 * marked with IsDeleted rather than by removing the row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    [Table("MethodParamDesc")]
    public class MethodParamDesc : IKey, IMarkDeleted
    {
        /// <summary>
        /// The four parameter collections start empty, so a new description can gather rows before
        /// it is saved.
        /// </summary>
        public MethodParamDesc()
        {
            this.AlarmActionParams = new System.Collections.Generic.HashSet<AlarmActionParam>();
            this.AutoActionParams = new System.Collections.Generic.HashSet<AutoActionParam>();
            this.GraphicObjectActionParams = new System.Collections.Generic.HashSet<GraphicObjectActionParam>();
            this.MethodCallParams = new System.Collections.Generic.HashSet<MethodCallParam>();
        }
    
        [Key]
        [Column("pk")]
        public int Pk { get; set; }
        /// <summary>
        /// Without a Column attribute, these map to columns with the same names as the properties.
        /// </summary>
        public int Method_fk { get; set; }
        public int DataType { get; set; }
        public int DescID { get; set; }
        
        [Required]
        [StringLength(512)]
        public string Name { get; set; }
        
        /// <summary>
        /// DefaultValue has no StringLength, so validation only rejects null and allows an empty
        /// default.
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        public string DefaultValue { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// These version columns have public setters, unlike on Method; still, being
        /// database-computed, any value set in code is not written on save.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }

        /// <summary>
        /// The sqlversion rowversion makes a conflicting update to this row fail with a concurrency
        /// exception.
        /// </summary>
        [Column(TypeName="timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] sqlversion { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public System.DateTime ChangeDate { get; set; }
        public long ChangeFlags { get; set; }

        public virtual System.Collections.Generic.ICollection<AlarmActionParam> AlarmActionParams { get; set; }
        public virtual System.Collections.Generic.ICollection<AutoActionParam> AutoActionParams { get; set; }
        public virtual System.Collections.Generic.ICollection<GraphicObjectActionParam> GraphicObjectActionParams { get; set; }
        public virtual Method Method { get; set; }
        public virtual System.Collections.Generic.ICollection<MethodCallParam> MethodCallParams { get; set; }
    }
}
