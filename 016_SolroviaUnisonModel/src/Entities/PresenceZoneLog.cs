/*
 * Maps one PresenceZoneLog row, which records a card access in a presence zone. The zone, user,
 * card and operator are each stored as a key and a name copied into the row, with no navigation
 * properties. LogDate, ChangeDate and Version come from the database, and sqlversion acts as a
 * concurrency token.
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
    [Table("PresenceZoneLog")]
    public class PresenceZoneLog : IKey
    {
        [Key]
        [Column("pk")]
        public int Pk { get; set; }
    
        public int PresenceZonePK { get; set; }

        [Required]
        [StringLength(512)]
        public string PresenceZoneName { get; set; }

        public int UserPK { get; set; }
    
        [Required]
        [StringLength(512)]
        public string UserName { get; set; }

        public int CardPK { get; set; }

        [Required]
        [StringLength(512)]
        public string CardName { get; set; }

        [Required]
        public DateTime AccessDate { get; set; }

        /// <summary>
        /// AccessType is a plain int code, and its values are not defined in this class.
        /// </summary>
        public int AccessType { get; set; }

        /// <summary>
        /// Unlike in OperatorLog, LogDate here is computed by the database, so code sets AccessDate
        /// but not LogDate.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime LogDate { get; set; }

        public int OperatorPK { get; set; }

        /// <summary>
        /// AllowEmptyStrings lets OperatorName be an empty string while still rejecting null, and
        /// the 512-character cap applies as it does for the other names.
        /// </summary>
        [Required(AllowEmptyStrings=true)]
        [StringLength(512)]
        public string OperatorName { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }
    
        public long ChangeFlags { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }
    
        [Column(TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] sqlversion { get; set; }
    }
}
