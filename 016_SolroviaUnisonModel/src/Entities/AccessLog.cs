/*
 * Records one access event as a flat row. The node, card, user and event are each kept as a plain
 * integer key with a copy of its name, so the row has no navigation properties and reads without
 * loading related entities. It carries the row version columns but has no CreateVersion and no
 * soft-delete flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    [Serializable]
    [Table("AccessLog")]
    public class AccessLog : IKey, IVersionable
    {
        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        [Column("NodePK")]
        public int NodePk { get; set; }

        [Required]
        [StringLength(512)]
        public string NodeName { get; set; }

        [Column("CardPK")]
        public int CardPk { get; set; }

        [Required]
        [StringLength(512)]
        public string CardName { get; set; }

        [Column("UserPK")]
        public int UserPk { get; set; }

        [Required]
        [StringLength(512)]
        public string UserName { get; set; }
        
        [Column("EventPK")]
        public int EventPk { get; set; }

        [Required]
        [StringLength(512)]
        public string EventName { get; set; }

        /// <summary>
        /// This is the only text column here with no Required or length rule, so the mapping allows
        /// a null or long message.
        /// </summary>
        public string LogMessage { get; set; }

        /// <summary>
        /// AccessDate and LogDate are separate values, and the database computes neither, so the
        /// code that writes the row must set both.
        /// </summary>
        public DateTime AccessDate { get; set; }

        public DateTime LogDate { get; set; }

        public Guid RowGuid { get; set; }

        [Column("sqlversion", TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] SqlVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public System.DateTime ChangeDate { get; internal set; }

        public long ChangeFlags { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }
    }
}
