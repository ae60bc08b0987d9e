/*
 * Maps one OperatorLog row, which records an action on a database object. The object's table, key
 * and name and the operator's key and name are stored as plain columns with no navigation
 * properties, so each entry keeps the values it was written with. Version and ChangeDate are
 * computed by the database, and sqlversion serves as a concurrency token.
 */
namespace Solrovia.Unison.Model.Entities
{
    using Solrovia.Unison.Model.Interfaces;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Diagnostics.CodeAnalysis;
    
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1601:PartialElementsMustBeDocumented", Justification = "Old QED code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1615:ElementReturnValueMustBeDocumented", Justification = "Old QED code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Old QED code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Old QED code")]
    [Table("OperatorLog")]
    public class OperatorLog : IKey
    {
        [Key]
        [Column("pk")]
        public int Pk { get; set; }
    
        [Required]
        [StringLength(255)]
        public string ObjectTable { get; set; }

        public int ObjectPK { get; set; }

        [Required]
        [StringLength(512)]
        public string ObjectName { get; set; }

        public int OperatorPK { get; set; }

        [Required]
        [StringLength(512)]
        public string OperatorName { get; set; }

        public bool IsMaster { get; set; }

        public int DBAction { get; set; }
    
        [Required]
        public string LogMessage { get; set; }

        /// <summary>
        /// ViewID is nullable and may be left empty, while BatchID is a non-nullable Guid and
        /// always holds a value.
        /// </summary>
        public Guid? ViewID { get; set; }

        public Guid BatchID { get; set; }
    
        [Required]
        [StringLength(255)]
        public string ClientName { get; set; }

        /// <summary>
        /// LogDate is written from code, unlike ChangeDate, which the database computes.
        /// </summary>
        public DateTime LogDate { get; set; }
    
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }
    
        public long ChangeFlags { get; set; }
    
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }
    
        [Column(TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] sqlversion { get; set; }
    
        /// <summary>
        /// RowGuid has no attributes, so it maps as a non-nullable Guid column that code must set.
        /// </summary>
        public Guid RowGuid { get; set; }
    }
}
