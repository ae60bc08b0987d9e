/*
 * Maps a row of the Term table. It holds required links to a node and an event, optional links to
 * an alarm type and a term expression, integer settings for comparison, priority and delays,
 * display flags, version columns and child collections. Each link is a foreign key column next to
 * its navigation property. The constructor starts all seven collections empty; only TermStates is
 * public, and the rest are reachable only inside this assembly or from subclasses.
 */
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Solrovia.Unison.Model.Entities
{
    [System.ComponentModel.DataAnnotations.Schema.Table("Term")]
    public class Term : IKey, IMarkDeleted, IVersionable, ICompositeVersionable
    {
        public Term()
        {
            Alarms = new HashSet<Alarm>();
            AlarmTypeLimits = new HashSet<AlarmTypeLimit>();
            AutoActions = new HashSet<AutoAction>();
            AutoActions1 = new HashSet<AutoAction>();
            GraphicObjects = new HashSet<GraphicObject>();
            ProfileAccesses = new HashSet<ProfileAccess>();
            TermStates = new HashSet<Term_State>();
        }

        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        /// <summary>
        /// Nullable keys make the alarm type and the expression optional, while NodeFk and EventFk
        /// below are plain ints, so every term must carry both.
        /// </summary>
        [Column("AlarmType_fk")]
        public int? AlarmTypeFk { get; set; }

        public virtual AlarmType AlarmType { get; set; }

        [Column("Expression_fk")]
        public int? ExpressionFk { get; set; }

        public virtual TermExpression TermExpression { get; set; }

        [Column("Node_fk")]
        public int NodeFk { get; set; }

        public virtual Node Node { get; set; }

        [Column("Event_fk")]
        public int EventFk { get; set; }

        public virtual Event Event { get; set; }

        /// <summary>
        /// Constant, Comparator and the two delays are plain ints with no range or enum check in
        /// this class, so any value is accepted.
        /// </summary>
        public int Constant { get; set; }

        public int Comparator { get; set; }

        /// <summary>
        /// Nullable, so a term with no priority stays distinct from one with priority 0.
        /// </summary>
        public int? Priority { get; set; }

        public int IncDelay { get; set; }

        public int DecDelay { get; set; }

        public bool Log { get; set; }

        public bool Hidden { get; set; }

        public bool ShowInGraphics { get; set; }

        /// <summary>
        /// Only a number: no navigation property or foreign key attribute ties it to a Symbol row.
        /// </summary>
        public int? SymbolID { get; set; }

        public bool ShowInMap { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        [Column("sqlversion", TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] SqlVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; internal set; }

        public long ChangeFlags { get; internal set; }

        public bool IsDeleted { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        protected internal virtual ICollection<Alarm> Alarms { get; set; }

        protected internal virtual ICollection<AlarmTypeLimit> AlarmTypeLimits { get; set; }

        protected internal virtual ICollection<AutoAction> AutoActions { get; set; }

        /// <summary>
        /// A second collection of the same type as AutoActions, so it belongs to a separate
        /// relationship between AutoAction and Term, and the two must not be mixed when adding
        /// actions.
        /// </summary>
        protected internal virtual ICollection<AutoAction> AutoActions1 { get; set; }

        protected internal virtual ICollection<GraphicObject> GraphicObjects { get; set; }

        protected internal virtual ICollection<ProfileAccess> ProfileAccesses { get; set; }

        public virtual ICollection<Term_State> TermStates { get; set; }

        /// <summary>
        /// NotMapped, so the value is neither stored nor loaded.
        /// </summary>
        [NotMapped] public long CompositeVersion { get; set; }
    }
}
