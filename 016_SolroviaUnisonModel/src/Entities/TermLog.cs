/*
 * Maps one row of the TermLog table as a flat record. Node and event are kept both as integer keys
 * and as copied names, with no navigation properties, so a row can be read without loading other
 * entities.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    [Table("TermLog")]
    public class TermLog : IKey
    {
        #region Public Properties

        [Key, Column("pk")]
        public int Pk { get; set; }

        public int NodePK { get; set; }

        [Required, StringLength(512)]
        public string NodeName { get; set; }

        public int EventPK { get; set; }

        [Required, StringLength(512)]
        public string EventName { get; set; }

        public bool Active { get; set; }
        public int EventValue { get; set; }

        [Required]
        public string EventText { get; set; }

        public bool Blocked { get; set; }

        public bool TestMode { get; set; }

        public DateTime SourceDate { get; set; }

        public DateTime LogDate { get; set; }

        /// <summary>
        /// The database computes this on insert and update, and Entity Framework reads the value
        /// back after saving instead of writing it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }

        public long ChangeFlags { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }

        /// <summary>
        /// Row version used as a concurrency token, so that saving a stale copy raises a
        /// concurrency error.
        /// </summary>
        [Timestamp, MaxLength(8), Column(TypeName = "timestamp")]
        public byte[] sqlversion { get; set; }

        #endregion

    }
}
