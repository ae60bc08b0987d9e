/*
 * Maps one field definition of a card profile. It holds the field's type, start position, length,
 * input format and up to 16 bytes of field data. It has the same database-computed version columns
 * and timestamp concurrency token as the other entities.
 */
namespace Solrovia.Unison.Model.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using Unison.Model.Interfaces;

    [Serializable]
    [Table("CardProfileField")]
    public class CardProfileField : IKey
    {
        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        /// <summary>
        /// Required, since it is a plain int; the CardProfile navigation behind it is not public,
        /// so callers link a field to its profile by key.
        /// </summary>
        [Column("CardProfile_fk")]
        public int CardProfileFk { get; set; }

        protected internal virtual CardProfile CardProfile { get; set; }

        public int FieldType { get; set; }

        public int StartPos { get; set; }

        public int FieldLength { get; set; }

        public int InputFormat { get; set; }

        [MaxLength(16)]
        public byte[] FieldData { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        [Column("sqlversion", TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] SqlVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; internal set; }

        public long ChangeFlags { get; internal set; }

        public bool IsDeleted { get; set; }
    }
}
