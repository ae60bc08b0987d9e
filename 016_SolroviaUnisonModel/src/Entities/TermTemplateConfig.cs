/*
 * Maps one configuration line of a term template. It ties a template, a node type and an event to
 * numeric settings (Constant, Comparator, delays, priority) and to display and logging switches.
 * The line implements IMarkDeleted and IVersionable, and carries an IsDeleted flag plus
 * database-computed version fields. A TermTemplate holds its configs through its
 * TermTemplateConfigs collection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    [Table("TermTemplateConfig")]
    public class TermTemplateConfig : IKey, IMarkDeleted, IVersionable
    {
        #region Public Properties

        [Key, Column("pk")]
        public int Pk { get; set; }

        public int TermTemplate_fk { get; set; }

        public int NodeType_fk { get; set; }

        public int Event_fk { get; set; }

        /// <summary>
        /// Nullable, so a config may have no alarm type. AlarmType stays null then.
        /// </summary>
        public int? AlarmType_fk { get; set; }

        public int Constant { get; set; }

        public int Comparator { get; set; }

        public int? Priority { get; set; }

        public int IncDelay { get; set; }

        public int DecDelay { get; set; }

        public bool Log { get; set; }

        public bool IsDeleted { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; set; }
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }

        /// <summary>
        /// Concurrency token: updating a row that another writer has changed since it was read
        /// fails with a concurrency exception.
        /// </summary>
        [Timestamp, MaxLength(8), Column(TypeName = "timestamp")]
        public byte[] sqlversion { get; set; }

        public bool ShowInGraphics { get; set; }

        public bool ShowInMap { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }

        public long ChangeFlags { get; set; }
        #endregion
        #region Public Virtual Properties

        public virtual AlarmType AlarmType { get; set; }

        public virtual Event Event { get; set; }

        public virtual NodeType NodeType { get; set; }

        public virtual TermTemplate TermTemplate { get; set; }

        #endregion

        /// <summary>
        /// Nullable, so a config may have no symbol. This is a plain column with no navigation
        /// property.
        /// </summary>
        public int? SymbolID { get; set; }
    }
}
