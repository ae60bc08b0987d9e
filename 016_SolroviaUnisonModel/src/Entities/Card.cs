/*
 * Maps one card row, linking a card to its profile, its user and an optional layout, and holding
 * the card's binary data, numbers, name and XML data. The raw Status column is kept internal and
 * is read in two different ways by Status and IsCardBlockedByCommand. IsDeleted comes with
 * IMarkDeleted.
 */
namespace Solrovia.Unison.Model.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using Unison.Model.Interfaces;

    [Serializable]
    [Table("Card")]
    public class Card : IKey, IMarkDeleted
    {       
        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        [Column("CardProfile_fk")]
        public int CardProfileFk { get; set; }

        public virtual CardProfile CardProfile { get; set; }
        
        [Column("User_fk")]
        public int UserFk { get; set; }
        
        public virtual User User { get; set; }

        [Column("CardLayout_fk")]
        public int? CardLayoutFk { get; set; }

        /// <summary>
        /// Visible only inside the assembly and to derived types, so outside callers set the layout
        /// through CardLayoutFk, which may be null when the card has no layout.
        /// </summary>
        protected internal virtual CardLayout CardLayout { get; set; }

        [Column("Status")]        
        internal int CardStatus { get; set; }

        /// <summary>
        /// Reads bit 4 as an override: a stored 5 or 6 comes back as 1, while a stored 2 comes back
        /// unchanged. The setter stores the value as given, so setting 1 clears bit 4.
        /// </summary>
        public virtual int Status
        {
            get { return (CardStatus & 4) == 4 ? 1 : CardStatus; }
            set { CardStatus = value; }
        }

        public virtual Boolean IsCardBlockedByCommand
        {
            get
            {
                // Tests the whole value, not just bit 4, so a stored 8 counts as blocked while
                // Status still returns 8.
                return CardStatus >= 4;
            }
        }

        [Required]
        [MaxLength(16)]
        public byte[] BinaryCardData { get; set; }

        [Required(AllowEmptyStrings = true)]
        public string SystemNumber { get; set; }

        [Required]
        [StringLength(64)]
        public string CardNumber { get; set; }

        [Required(AllowEmptyStrings = true)]
        [StringLength(64)]
        public string VersionNumber { get; set; }
        
        [Required(AllowEmptyStrings = true)]
        [StringLength(64)]
        public string MiscNumber { get; set; }
        
        [Required]
        [StringLength(512)]
        public string Name { get; set; }

        public String Comment { get; set; }

        [Required(AllowEmptyStrings = true)]
        public string XmlData { get; set; }

        public int InvalidAttempts { get; set; }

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
